/*
 * Serves as the AR start screen: buttons load the Main or Fishing scene, open the head-photo
 * panel, or push the interaction panel. EventCenter events toggle the countdown, the
 * go-interaction button and a fish-upload success popup. The Vuforia ObjectTracker is started in
 * OnEnter, in OnResume and when the popup closes. It is stopped in OnPause and while the popup is
 * open. Each tracker call checks GetTracker for null first.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// AR界面开始界面
/// </summary>
public class ARStarPanel : BasePanel
{

    private GameObject countDown;

    //钓鱼的按钮
    private GameObject fishing;
    //拍摄头像的按钮
    private GameObject sendHead;
    //可以互动的按钮
    private GameObject interaction;
    //去互动是灭火或者捡垃圾
    private GameObject goInteraction;
    private GameObject back;
    private Transform sucessUpdataFish;
    private GameObject close;

    public override void Awake()
    {
        base.Awake();

        countDown = transform.Find("CountDown").gameObject;
        EventCenter.AddListener<bool>(JoinEventType.ShowCountDown, ShowCountDown);

        fishing = transform.Find("fishing").gameObject;
        EventTriggerListener.Get(fishing).onClick = DoFishing;

        back = transform.Find("back").gameObject;
        EventTriggerListener.Get(back).onClick = Back;

        sucessUpdataFish = transform.Find("SucessUpdataFish");
        EventCenter.AddListener(JoinEventType.UpdataFishSucess, UpdataFishSucess);

        sendHead = transform.Find("SucessUpdataFish/TakeHeadPhoto").gameObject;
        EventTriggerListener.Get(sendHead).onClick = ShowTakePhotoPanel;

        interaction = transform.Find("SucessUpdataFish/Interaction").gameObject;
        EventTriggerListener.Get(interaction).onClick = Interaction;

        close = transform.Find("SucessUpdataFish/close").gameObject;
        EventTriggerListener.Get(close).onClick = CloseUpdataFishSucess;

        goInteraction = transform.Find("GOInteraction").gameObject;
        EventTriggerListener.Get(goInteraction).onClick = Interaction;

        EventCenter.AddListener<bool>(JoinEventType.ShowGoIn, ShowGoIn);

        // In touch-screen mode the popup's interaction button is hidden and the photo button is
        // moved at once (duration 0) to y -120.
        if (GameFacade.Instances.gameModle == GameModle.TouchScreen)
        {
            interaction.SetActive(false);
            sendHead.GetComponent<RectTransform>().DOAnchorPosY(-120, 0);
        }
    }
    private void ShowGoIn(bool isShow)
    {
        goInteraction.SetActive(isShow);
    }

    private void Interaction(GameObject go)
    {
        // Shuts the popup and restarts the tracker before the interaction panel is pushed.
        CloseUpdataFishSucess(go);
        UIManager.Instance.PushPanel(UIPanelType.ARKillSharkPanel);
    }

    private void Back(GameObject go)
    {
        // Panel records are cleared before the scene load; DoFishing does the same in the same
        // order.
        UIManager.Instance.ClearPlaneDic();
        SceneManager.LoadScene("Main");
    }

    //更新鱼成功
    public void UpdataFishSucess()
    {
        Debug.LogError("上传成功");
        // The popup bounces open over 0.2 s, and object tracking is stopped for as long as it
        // stays open.
        sucessUpdataFish.DOScale(1f, 0.2f).SetEase(Ease.OutBounce);
        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
        }
    }

    //关闭更换鱼成功界面
    public void CloseUpdataFishSucess(GameObject go)
    {
        // Reverses UpdataFishSucess: shrinks the popup in 0.1 s and restarts the tracker.
        sucessUpdataFish.DOScale(0, 0.1f);
        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
        }
    }

    //拍摄头像
    private void ShowTakePhotoPanel(GameObject go)
    {
        CloseUpdataFishSucess(go);
        UIManager.Instance.PushPanel(UIPanelType.ARTakeHeadPanel);
    }

    public override void OnResume()
    {
        base.OnResume();
        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The go-interaction button is shown only if fsihExist is true on entry; after that,
        // ShowGoIn events update it.
        ShowGoIn(GameFacade.Instances.fsihExist);
        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
        }

    }

    public override void OnPause()
    {
        base.OnPause();
        // Hidden instantly with duration 0 rather than faded.
        group.DOFade(0, 0);

        if (TrackerManager.Instance.GetTracker<ObjectTracker>() != null)
        {
            TrackerManager.Instance.GetTracker<ObjectTracker>().Stop();
        }
    }

    private void ShowCountDown(bool isShow)
    {
        countDown.SetActive(isShow);
    }
    private void DoFishing(GameObject go)
    {
        UIManager.Instance.ClearPlaneDic();
        SceneManager.LoadScene("Fishing");
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(JoinEventType.ShowCountDown, ShowCountDown);
        EventCenter.RemoveListener(JoinEventType.UpdataFishSucess, UpdataFishSucess);
        EventCenter.RemoveListener<bool>(JoinEventType.ShowGoIn, ShowGoIn);
    }
}
