/*
 * Fishing HUD that pops up a catch-success badge and an A/B button hint when the matching
 * EventCenter events fire; both listeners are removed in OnDestroy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// 钓鱼主界面
/// </summary>
public class FishingMainPanel : BasePanel
{
    private Text grade;
    private Text lv;

    //钓鱼成功界面
    private Transform sucessFishing;

    //B键 A键提示
    private Transform remind;

    public override void Awake()
    {
        base.Awake();
        grade = transform.Find("grade").GetChild(0).GetComponent<Text>();
        lv = transform.Find("lv").GetChild(0).GetComponent<Text>();

        sucessFishing = transform.Find("sucessFishing");

        remind = transform.Find("remind");
        EventCenter.AddListener(JoinEventType.ShowSucessFishing, ShowSucessFishing);
        EventCenter.AddListener<string>(JoinEventType.ShowFishOperation, ShowFishOperation);
    }

    #region 钓鱼成功
    public void ShowSucessFishing()
    {
        // Bounces up over 0.4 s, then shrinks away in 0.1 s, so the badge shows only briefly and
        // needs no close button.
        sucessFishing.DOScale(1f, 0.4f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            sucessFishing.DOScale(0f, 0.1f);
        });
    }
    #endregion

    #region 提示B or A
    public void ShowFishOperation(string control)
    {
        // The hint text is set on the first child before the pop-up, and it uses the same 0.4 s up
        // and 0.1 s down timing as the success badge.
        remind.GetChild(0).GetComponent<Text>().text = control;
        remind.DOScale(1f, 0.4f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            remind.DOScale(0f, 0.1f);
        });
    }
    #endregion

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
        EventCenter.RemoveListener(JoinEventType.ShowSucessFishing, ShowSucessFishing);
        EventCenter.RemoveListener<string>(JoinEventType.ShowFishOperation, ShowFishOperation);
    }
}
