/*
 * Runs the Main scene start screen: a scan button opens the scan overlay, and once connected an AR
 * button replaces it and loads the AR scene. Scan results arrive through the ShowResult event and
 * open a success or failure popup; the failure popup offers a reconnect that scans again. Two
 * cameras are swapped by depth, with the device camera on top while scanning. Event handlers queue
 * their UI work through Loom.QueueOnMainThread instead of touching objects directly.
 */
using UnityEngine;
using DG.Tweening;
using Vuforia;
using Random = UnityEngine.Random;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


/// <summary>
/// MainScene中开始界面
/// </summary>
public class MainStartPanel : BasePanel
{
    private GameObject scan;
    private GameObject AR;
    //扫描结果
    private Transform sucess;
    private Transform faild;
    //关闭失败按钮
    private GameObject closeFaild;
    //关闭成功按钮
    private GameObject closeSucess;
    private GameObject goAR;
    private GameObject reconnect;

    //切换相机
    private Camera scanCamera;
    private Camera fishCamera;

    private GameObject back;
    public override void Awake()
    {
        base.Awake();
        scan = transform.Find("scan").gameObject;
        EventTriggerListener.Get(scan).onClick = Scan;
        AR = transform.Find("AR").gameObject;
        EventTriggerListener.Get(AR).onClick = GoARScence;
        back = transform.Find("back").gameObject;
        EventTriggerListener.Get(back).onClick = Back;

        sucess = transform.Find("resultSucess");
        faild = transform.Find("resultFaild");
        // These are found by scene-wide path, and GameObject.Find only returns active objects, so
        // both popups must be active when Awake runs.
        closeFaild = GameObject.Find("resultFaild/close");
        EventTriggerListener.Get(closeFaild).onClick = CloseFaild;
        reconnect = GameObject.Find("resultFaild/Reconnect");
        EventTriggerListener.Get(reconnect).onClick = Reconnect;

        closeSucess = GameObject.Find("resultSucess/close");
        EventTriggerListener.Get(closeSucess).onClick = CloseSucess;
        goAR = GameObject.Find("resultSucess/goAR");
        EventTriggerListener.Get(goAR).onClick = GoAR;

        Loom.RunAsync(()=>
        {
            EventCenter.AddListener<bool>(JoinEventType.ShowResult, ShowResult);
        });
        //有可能第一次连接就接上了
        ConnectSucessShowUI(GameFacade.Instances.isConnect);
        Loom.RunAsync(()=>
        {
            EventCenter.AddListener<bool>(JoinEventType.ConnectSucessShowUI, ConnectSucessShowUI);
        });

        scanCamera = GameObject.Find("DeviceCamera").GetComponent<Camera>();
        fishCamera = GameObject.Find("FishTankCamera").GetComponent<Camera>();
    }

    private void Back(GameObject go)
    {
        UIManager.Instance.ClearPlaneDic();
        GameFacade.Instances.Back();
        SceneManager.LoadSceneAsync("StartSelectType");
    }

    public override void OnResume()
    {
        base.OnResume();
        // Returning from the scan overlay puts the fish-tank camera back on top and stops
        // scanning.
        ScanCameraControlLater();
        EventCenter.Broadcast(JoinEventType.StopScan);
    }

    public override void OnPause()
    {
        base.OnPause();
    }

    void GoARScence(GameObject go)
    {
        GoAR(go);
    }

    //切换图标
    private void ConnectSucessShowUI(bool isConnect)
    {
        Loom.QueueOnMainThread((obj)=>
        {
            // The scene check skips the toggle when the event arrives after Main has been left.
            if (SceneManager.GetActiveScene().name == "Main")
            {
                if (isConnect)
                {
                    scan.SetActive(false);
                    AR.SetActive(true);
                }
                else
                {
                    scan.SetActive(true);
                    AR.SetActive(false);
                }
            }
        },null);
    }

    private void Reconnect(GameObject go)
    {
        // The failure popup is shrunk first, then the same scan path as the scan button runs.
        CloseFaild(go);
        Scan(go);
        Debug.LogError("重新连接");
    }
    
    //进入AR场景
    private void GoAR(GameObject go)
    {
        UIManager.Instance.ClearPlaneDic();
        SceneManager.LoadScene("AR");
    }

    private void CloseSucess(GameObject go)
    {
        // Shrinks and fades the popup; ShowResult reverses both when the next result arrives.
        sucess.DOScale(0f, 0.2f);
        sucess.GetComponent<CanvasGroup>().DOFade(0f, 0.1f);
    }

    private void CloseFaild(GameObject go)
    {
        faild.DOScale(0f, 0.2f);
        faild.GetComponent<CanvasGroup>().DOFade(0f, 0.1f);

    }

    //开始扫描
    private void Scan(GameObject go)
    {
        // Order: device camera to front, start screen faded, overlay pushed, then StartScan
        // broadcast.
        ScanCameraControlBegin();
        group.DOFade(0, 0.2f);

        UIManager.Instance.PushPanel(UIPanelType.MainScanPanel);
        EventCenter.Broadcast(JoinEventType.StartScan);
    }

    //显示扫描结果
    private void ShowResult(bool isSucess)
    {
        Loom.QueueOnMainThread((obj)=>
        {
            if (isSucess)
            {
                sucess.DOScale(1f, 0.4f).SetEase(Ease.OutBounce);
                sucess.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            }
            else
            {
                faild.DOScale(1f, 0.4f).SetEase(Ease.OutBounce);
                faild.GetComponent<CanvasGroup>().DOFade(1f, 0.3f);
            }
            // Whatever the result, the fish-tank camera is put back in front.
            ScanCameraControlLater();
        },null);
    }

    private void ScanCameraControlBegin()
    {
        // A higher depth draws later, so 0 over -10 puts the device camera on top;
        // ScanCameraControlLater flips this to -10 under 10.
        scanCamera.depth = 0f;
        fishCamera.depth = -10f;
    }

    private void ScanCameraControlLater()
    {
        scanCamera.depth = -10f;
        fishCamera.depth =10f;
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(JoinEventType.ShowResult, ShowResult);
        EventCenter.RemoveListener<bool>(JoinEventType.ConnectSucessShowUI, ConnectSucessShowUI);
    }
}
