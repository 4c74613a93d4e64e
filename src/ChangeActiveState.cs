/*
 * Sends the inspector value on_off to the server as "status" once, when the object starts, and
 * logs the result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 修改扫描状态脚本
/// </summary>
public class ChangeActiveState : MonoBehaviour
{
    private string url = CommonConfig.ServiceAddress("http://slpdev.galnetec.com:8080/") + "AR/card/changestate";
    public string on_off;

    private void Start()
    {
        StartCoroutine(ChangeState());
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// 修改扫描状态
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeState()
    {
        WWWForm form = new WWWForm();
        // The value is sent as it is; an empty on_off still sends the field.
        form.AddField("status", on_off);
        WWW www = new WWW(url, form);
        yield return www;
        // On a network error only the error is logged, and the success message is skipped.
        if (www.error != null)
        {
            Debug.Log(www.error);
            yield break;
        }

        Debug.LogError("修改成功");
    }
}
