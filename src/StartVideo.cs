/*
 * Startup scene controller that waits six seconds, then loads Menu if the activation check
 * answered "off", or StartSelectType otherwise. On iPhone it posts the project id to a remote
 * service, and the reply sets a shared static flag. That flag is only read when the six seconds
 * end, so a later reply does not change the scene chosen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StartVideo : MonoBehaviour
{
    // Start is called before the first frame update
    public static bool hadCloseActive;
    void Start()
    {
        // The static keeps its value across scene loads, so it is reset each time this starts.
        hadCloseActive = false;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            StartCoroutine(ScanIsTrue());

        }
        StartCoroutine(SwithScene());
    }

    IEnumerator SwithScene()
    {
        yield return new WaitForSeconds(6);
        if (hadCloseActive)
            SceneManager.LoadSceneAsync("Menu");
        else
            SceneManager.LoadSceneAsync("StartSelectType");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    IEnumerator ScanIsTrue()
    {

        WWWForm form = new WWWForm();
        form.AddField("project_id", "PictureScroll");

        string url = GetServiceIP() + "QRcodeActive/api/qrcode/queryActivatedState";
        print(url);
        WWW www = new WWW(url, form);

        yield return www;

        if (www.error != null)
        {
            Debug.LogError(www.error);
        }
        else
        {
            if (www.text == "off")
            {
                hadCloseActive = true;
                Debug.Log("关闭激活数据");
                // The "off" answer also stores an activation marker in PlayerPrefs.
                PlayerPrefs.SetString("__ActiveARPhoto", "active");
            }
            else
            {
                hadCloseActive = false;
                Debug.Log("打开激活数据");


            }
        }
    }

    public string GetServiceIP()
    {

        return CommonConfig.ServiceAddress("https://service.example/");


    }
}
