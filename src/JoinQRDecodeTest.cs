/*
 * Works like the QR scan hook, but passes each decoded string straight to GameFacade.ConnectServer
 * without checking the address. It first hides the scanning frame and stops the scan. StartScan
 * and StopScan are driven by EventCenter and switch the particle camera around the decode
 * controller.
 */
using UnityEngine;

public class JoinQRDecodeTest : MonoBehaviour
{
    private QRCodeDecodeController e_qrController;
    private GameObject particleCamera;
    // Start is called before the first frame update
    void Start()
    {
        e_qrController = GameObject.Find("QRController").GetComponent<QRCodeDecodeController>();//扫描控制器
        e_qrController.onQRScanFinished += FinishScan;
        // These listeners are registered in Start, so a StartScan broadcast sent before this
        // object's first frame is not received.
        EventCenter.AddListener(JoinEventType.StartScan, StartScan);
        EventCenter.AddListener(JoinEventType.StopScan, StopScan);
        particleCamera = GameObject.Find("ParticleCamera");
    }

    void FinishScan(string str)
    {
        if (str != null) {
            Debug.LogError("扫描");
            EventCenter.Broadcast(JoinEventType.HideScaningFrame);
            StopScan();
            GameFacade.Instances.ConnectServer(str);
        }
    }

    public void StartScan()
    {
        if (e_qrController != null) {
            particleCamera.SetActive(false);
            e_qrController.Reset();
            e_qrController.StartWork();
        }
    }

    //结束扫描
    public void StopScan()
    {
        if (e_qrController != null) {
            particleCamera.SetActive(true);
            e_qrController.StopWork();
        }

    }
    private void OnDestroy()
    {
        EventCenter.RemoveListener(JoinEventType.StartScan, StartScan);
        EventCenter.RemoveListener(JoinEventType.StopScan, StopScan);
    }
}
