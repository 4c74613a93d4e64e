/*
 * Scan overlay that pops itself on the HideScaningFrame event or on its back button; only the back
 * button also broadcasts StopScan.
 */
using UnityEngine;
using DG.Tweening;
using Vuforia;
using UnityEngine.UI;

/// <summary>
/// 扫描参数界面
/// </summary>
public class MainScanPanel : BasePanel
{
    private GameObject back;
    public override void Awake()
    {
        base.Awake();
        EventCenter.AddListener(JoinEventType.HideScaningFrame, HideScaningFrame);
        back = transform.Find("back").gameObject;
        EventTriggerListener.Get(back).onClick = Back;
    }

    private void Back(GameObject go)
    {
        // Pops the overlay first, then broadcasts StopScan.
        HideScaningFrame();
        EventCenter.Broadcast(JoinEventType.StopScan);
    }

    private void HideScaningFrame()
    {
        Debug.LogError("退出扫描界面");
        UIManager.Instance.PopPanel();
    }

    public override void OnEnter()
    {
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(JoinEventType.HideScaningFrame, HideScaningFrame);
    }
}
