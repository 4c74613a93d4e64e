/*
 * Connects to a server from a scanned QR code. StartScan and StopScan are reached through
 * EventCenter and switch the particle camera and the decode controller. FinishScan takes each
 * decoded string, hides the scanning frame and stops the scan, then either passes a valid IPv4
 * address to GameFacade.ConnectServer or broadcasts a false ShowResult. The listeners added in
 * Awake are removed in OnDestroy.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 连接服务器方法(扫码连接,验证码连接)
/// </summary>
public class ConnectServerForScan : MonoBehaviour
{
    private QRCodeDecodeController e_qrController;
    private GameObject particleCamera;
    void Awake()
    {
        e_qrController = GameObject.Find ("QRController").GetComponent<QRCodeDecodeController> ();//扫描控制器
        e_qrController.onQRScanFinished += FinishScan;

        EventCenter.AddListener(JoinEventType.StartScan, StartScan);
        EventCenter.AddListener(JoinEventType.StopScan, StopScan);

        particleCamera = GameObject.Find("ParticleCamera");
    }

    void FinishScan(string str)
    {
        if (str != null) {
            bool ipmatch = ValidateIPAddress(str); //判定是否是正确的ip
            EventCenter.Broadcast(JoinEventType.HideScaningFrame);
            StopScan();
            if (ipmatch) {
                GameFacade.Instances.ConnectServer(str);
            }
            else {
                Debug.LogError("不是正确的IP地址");
                EventCenter.Broadcast<bool>(JoinEventType.ShowResult, false);
            }
        }
    }

    public static bool ValidateIPAddress(string ipAddress)
    {
        Regex vaildAddress = new Regex("^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");
        return ipAddress != "" && vaildAddress.IsMatch(ipAddress.Trim());
    }

    public void StartScan()
    {
        if (e_qrController != null) {
            // The particle camera stays hidden while the decoder runs, and StopScan shows it
            // again.
            particleCamera.SetActive(false);
            e_qrController.Reset();
            e_qrController.StartWork ();
        }
    }

    //结束扫描
    public void StopScan()
    {
        if (e_qrController != null) {
            particleCamera.SetActive(true);
            e_qrController.StopWork ();
        }
    }
    private void OnDestroy()
    {
        e_qrController.onQRScanFinished -= FinishScan;
        EventCenter.RemoveListener(JoinEventType.StartScan, StartScan);
        EventCenter.RemoveListener(JoinEventType.StopScan, StopScan);
    }
}
