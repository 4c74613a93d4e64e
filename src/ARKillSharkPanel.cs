/*
 * Drives the AR interaction screen: three press buttons send shark-kill, line-cut and rubbish
 * requests to the server through GameFacade. A shared isclick flag and the TimerCut coroutine
 * throttle all three buttons together. Shark and rubbish tallies live in two Text labels and are
 * mirrored into PlayerPrefs under "shark" and "rubbish", so OnEnter can restore them. EventCenter
 * events raise the rubbish tally and show the dead-fish prompt, and the lifecycle hooks pass the
 * device camera back and forth with the panel stack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Vuforia;

/// <summary>
/// 杀鲨鱼和捡垃圾的界面
/// </summary>
public class ARKillSharkPanel : BasePanel
{
    private GameObject back;
    private GameObject rubbish;
    private GameObject fishAni;
    private GameObject killShark;
    private GameObject headPhoto;

    /// <summary>
    /// Warning that ShowRemind fades in when a kill is pressed while no shark exists; it is
    /// animated by alpha only.
    /// </summary>
    private CanvasGroup remind;
    //鲨鱼个数
    private Text sharkclick;
    //垃圾个数
    private Text rubbishclik;

    /// <summary>
    /// Root of the dead-fish prompt; its first child is the part that gets scaled in and out.
    /// </summary>
    private Transform fishDieRmind;

    private GameObject comfirm;

    /// <summary>
    /// False for 0.5 s after any press handled by Kill, FishAni or ClickRubbish, so one press
    /// blocks all three buttons, not just its own.
    /// </summary>
    private bool isclick = true;

    public override void Awake()
    {
        base.Awake();
        remind = transform.Find("remind").GetComponent<CanvasGroup>();
        killShark = transform.Find("btn/killShark").gameObject;
        EventTriggerListener.Get(killShark).onDown = Kill;

        rubbish = transform.Find("btn/rubbish").gameObject;
        EventTriggerListener.Get(rubbish).onDown = ClickRubbish;
        fishAni = transform.Find("btn/fishAni").gameObject;
        EventTriggerListener.Get(fishAni).onDown = FishAni;
        headPhoto = transform.Find("btn/headPhoto").gameObject;
        EventTriggerListener.Get(headPhoto).onClick = TakeHeadPhoto;
        sharkclick = transform.Find("btn/sharkclick").GetChild(0).GetComponent<Text>();
        rubbishclik = transform.Find("btn/rubbishclik").GetChild(0).GetComponent<Text>();

        back = transform.Find("btn/back").gameObject;
        EventTriggerListener.Get(back).onClick = Back;

        fishDieRmind = transform.Find("fishRemid");
        comfirm = transform.Find("fishRemid/fishRemid/comfirm").gameObject;
        EventTriggerListener.Get(comfirm).onClick = Comfirm;

        // OnDestroy removes both listeners, so keep each AddListener paired with a RemoveListener.
        EventCenter.AddListener(JoinEventType.AddRubbish, AddRubbish);
        EventCenter.AddListener(JoinEventType.ShowFishExistRemid, FishDieRemind);
    }

    /// <summary>
    /// Shuts the dead-fish prompt, then pushes ARStarPanel exactly as the back button does.
    /// </summary>
    private void Comfirm(GameObject go)
    {
        CloseFishRemind();
        Back(go);
    }

    //去拍照界面
    private void TakeHeadPhoto(GameObject go)
    {
        UIManager.Instance.PushPanel(UIPanelType.ARTakeHeadPanel);
    }

    //按压开始剪断渔线
    private void FishAni(GameObject go)
    {
        if (isclick)
        {
            StartCoroutine(TimerCut());

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // The payload is only this device's id, the one StartInit stored.
                Util.WriteUtf8String(ms, PlayerPrefs.GetString("joindeviceId"));
                GameFacade.Instances.SendRequest(RequestCode.Drawing, ActionCode.FishAni, ms.ToArray());
            }
        }
    }

    //点击带走东西
    private void ClickRubbish(GameObject go)
    {
        if (isclick)
        {
            StartCoroutine(TimerCut());

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                Util.WriteUtf8String(ms, PlayerPrefs.GetString("joindeviceId"));
                GameFacade.Instances.SendRequest(RequestCode.Drawing, ActionCode.ClickRubbish, ms.ToArray());
            }
        }
    }

    //返回
    private void Back(GameObject go)
    {
        UIManager.Instance.PushPanel(UIPanelType.ARStarPanel);
    }

    //杀鲨鱼
    private void Kill(GameObject go)
    {
        if (isclick)
        {
            // The throttle starts even when no shark exists, so the warning cannot be retriggered
            // within 0.5 s.
            StartCoroutine(TimerCut());

            if (GameFacade.Instances.sharkExist)
            {
                using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                {
                    int sharkCount;
                    // An empty or non-numeric label parses to 0, so the first kill shows 1, and a
                    // label of 4 becomes 5; the count rises locally before any server reply.
                    int.TryParse(sharkclick.text, out sharkCount);
                    sharkclick.text = (sharkCount + 1).ToString();
                    PlayerPrefs.SetString("shark", sharkclick.text);
                    // Unlike the other two requests, this payload is the fixed word "kill" rather
                    // than the device id.
                    Util.WriteUtf8String(ms, "kill");
                    GameFacade.Instances.SendRequest(RequestCode.Drawing, ActionCode.KillShark, ms.ToArray());
                }
            }
            else
            {
                ShowRemind();
            }
        }
    }

    //添加垃圾成功 
    private void AddRubbish()
    {
        // Counts the same way as Kill: parse, add one, save, so "" gives 1 and 9 gives 10. It runs
        // on the AddRubbish event, not when the rubbish button is pressed.
        int rubbishCount;
        int.TryParse(rubbishclik.text, out rubbishCount);
        rubbishclik.text = (rubbishCount + 1).ToString();
        PlayerPrefs.SetString("rubbish", rubbishclik.text);
    }

    //鱼死亡提示词
    public void FishDieRemind()
    {
        // The prompt opens only while the panel's group blocks raycasts; otherwise the event is
        // dropped, and OnEnter checks fsihExist again on the next entry.
        if (group.blocksRaycasts)
        {
            fishDieRmind.gameObject.SetActive(true);
            fishDieRmind.GetChild(0).DOScale(1, 0.5f).SetEase(Ease.OutBounce);
        }
    }

    private void CloseFishRemind()
    {
        fishDieRmind.gameObject.SetActive(false);
        // The child is returned to scale 0, so the next FishDieRemind bounces it up from nothing.
        fishDieRmind.GetChild(0).DOScale(0, 0.1f);
    }

    private void ShowRemind()
    {
        // Fades in over 0.5 s, holds for 0.5 s, then fades out over 0.2 s: about 1.2 s in all.
        remind.DOFade(1, 0.5f).OnComplete(() =>
        {
            remind.DOFade(0, 0.2f).SetDelay(0.5f);
        });
    }

    private IEnumerator TimerCut()
    {
        isclick = false;
        yield return new WaitForSeconds(.5f);
        isclick = true;
    }

    public override void OnPause()
    {
        base.OnPause();
        group.DOFade(0, .1f);
        // OnEnter deinitialised the device, so it must be initialised again before Start can run.
        CameraDevice.Instance.Init(CameraDevice.CameraDirection.CAMERA_BACK);
        CameraDevice.Instance.Start();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        if (!GameFacade.Instances.fsihExist)
        {
            FishDieRemind();
        }
        // A key that was never saved gives an empty label, which the next increment reads as 0.
        sharkclick.text = PlayerPrefs.GetString("shark");
        rubbishclik.text = PlayerPrefs.GetString("rubbish");

        // The camera is stopped and deinitialised while this panel is showing, started again in
        // OnPause and stopped again in OnResume.
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
    }

    public override void OnResume()
    {
        base.OnResume();
        CameraDevice.Instance.Stop();
        CameraDevice.Instance.Deinit();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    private void OnDestroy()
    {
        // Unregisters the Awake listeners so later broadcasts no longer reach a destroyed panel.
        EventCenter.RemoveListener(JoinEventType.AddRubbish, AddRubbish);
        EventCenter.RemoveListener(JoinEventType.ShowFishExistRemid, FishDieRemind);
    }
}
