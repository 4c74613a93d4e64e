/*
 * Shows a connection-failed popup whose button either pops back to the panel below, when already
 * in the Main scene, or clears the panel records and loads Main.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
/// <summary>
/// 连接失败界面
/// </summary>
public class DisConnectPanel : BasePanel
{
    //重新连接
    private GameObject againConnect;
    private Transform bg;
    public override void Awake()
    {
        base.Awake();

        bg = transform.Find("bg");

        againConnect = transform.Find("bg/againConnect").gameObject;
        EventTriggerListener.Get(againConnect).onClick = ConnectAgain;

    }

    void ConnectAgain(GameObject go)
    {
        if (SceneManager.GetActiveScene().name == "Main")
        {
            UIManager.Instance.PopPanel();
        }
        else
        {
            UIManager.Instance.ClearPlaneDic();
            SceneManager.LoadScene("Main");
        }
    }

    public override void OnPause()
    {
        // base.OnPause is not called; the group is faded and made to ignore raycasts directly
        // here.
        group.DOFade(0, .1f);
        group.blocksRaycasts = false;
    }

    public override void OnEnter()
    {
        Debug.LogError("连接失败");
        base.OnEnter();
        bg.DOScale(1f, 0.2f).SetEase(Ease.OutBounce);
    }
    public override void OnExit()
    {
        base.OnExit();
        // Snaps bg to scale 0, so the next OnEnter bounces it up from zero.
        bg.DOScale(0f, 0);
    }
}
