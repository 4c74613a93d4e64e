/*
 * Activates the AR picture book from a scanned QR code. The decoder's finish event sends the
 * trimmed code to the activation service. A positive count saves an activation flag in
 * PlayerPrefs, stops scanning, shows the remaining uses and loads ARPictureBooks three seconds
 * later. Network errors and zero or negative counts restart scanning through Reset.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class ActiveQCodeView : MonoBehaviour {

    [SerializeField]
    public GameObject btn_Back;
    public QRCodeDecodeController e_qrController;
    public Text tipText;
    public GameObject scanLineObj;

    public static string sceneName;
    // Use this for initialization
    void Start () {
        EventTriggerListener.Get(btn_Back).onClick = Click_btn_Back;
        if (e_qrController != null)
        {
            // Without a controller no scan result ever reaches verify.
            e_qrController.onQRScanFinished += qrScanFinished;
        }
    }
    void Click_btn_Back(GameObject o)
    {
        e_qrController.StopWork();
        SceneManager.LoadScene("Menu");
    }
    void qrScanFinished(string dataText)
    {
        Debug.Log("二维码："+ dataText);
        if (dataText!=null)
        {
            StartCoroutine(verify(dataText.Trim()));
        }
    }
    public void Reset()
    {
        if (e_qrController!=null)
        {
            e_qrController.Reset();
        }
        if (scanLineObj!=null)
        {
            scanLineObj.SetActive(true);
        }
    }

    IEnumerator verify(string str)
    {
        WWWForm form = new WWWForm();
        form.AddField("table_id", "ar_picturescroll");
        form.AddField("qrCodeNo", str);
        string url = GetServiceIP() + "QRcodeActive/api/qrcode/queryQRCode";
        WWW www = new WWW(url, form);
        yield return www;

        Debug.Log(www.text);
        if (www.error != null)
        {
            
            Reset();
            ShowTip("网络连接失败");
            print(www.error);
        }else if (int.Parse(www.text)>0)
        {
            // A positive body counts the uses left including this one, so a reply of 3 shows 2
            // remaining.
            PlayerPrefs.SetString("__ActiveARPhoto", "active");
            e_qrController.StopWork();
            if (scanLineObj!=null)
            {
                scanLineObj.SetActive(false);
            }
            ShowTip("激活成功,剩余次数：  " + (int.Parse(www.text) - 1));            
            yield return new WaitForSeconds(3);            
            SceneManager.LoadScene("ARPictureBooks");
        }
        else
        {
            // Only zero shows a tip; a negative count resets without one.
            if (int.Parse(www.text)==0)
            {
                ShowTip("激活码使用次数超过使用次数");
            }
            Reset();
        }
    }
    void ShowTip(string str)
    {
        tipText.text = str;
        // The tip pops in by scaling to one over half a second, and DisableTip shrinks it back to
        // zero five seconds later.
        tipText.transform.DOScale(Vector3.one,0.5f);
        StartCoroutine(DisableTip());
    }

    IEnumerator DisableTip()
    {
        yield return new WaitForSeconds(5f);
        tipText.transform.DOScale(Vector3.zero, 0.5f);
    }

    public string GetServiceIP()
    {
        string url = CommonConfig.ServiceAddress("https://activation.example/");
        return url;
    }
}
