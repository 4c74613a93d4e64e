/*
 * Asks the server once, on Awake, whether the project is activated. Only a reply of exactly "off"
 * stores "active" under "__ActiveARPhoto" in PlayerPrefs. Errors and any other reply only log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 判断是否激活
/// </summary>
public class Judgment : MonoBehaviour
{
    /// <summary>
    /// Starting in Awake sends the request before any Start method of this object runs.
    /// </summary>
    private void Awake()
    {
        StartCoroutine(ScanIsTrue());
    }

    /// <summary>
    /// 扫描判断
    /// </summary>
    /// <returns></returns>
    private IEnumerator ScanIsTrue()
    {
        WWWForm wWWForm = new WWWForm();
        wWWForm.AddField("project_id", "PictureScroll");
        // The base address comes from CommonConfig and can be overridden by the SERVICE_ADDRESS
        // environment variable.
        string url = GetServiceIP() + "QRcodeActive/api/qrcode/queryActivatedState";
        Debug.Log(url);
        WWW www = new WWW(url, wWWForm);
        yield return www;
        if (www.error != null)
        {
            Debug.LogError(www.error);
            yield break;
        }

        string text = www.text;
        // This check only ever sets the flag and never clears it, so an earlier "active" stays
        // whatever the later replies are.
        if (text == "off")
        {
            Debug.Log("激活数据");
            PlayerPrefs.SetString("__ActiveARPhoto", "active");
        }
        else
        {
            Debug.Log("没有激活数据");
        }
    }

    /// <summary>
    /// 获取服务器IP
    /// </summary>
    /// <returns></returns>
    public string GetServiceIP()
    {
        return CommonConfig.GetServiceIP();
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
