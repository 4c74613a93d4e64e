/*
 * Runs the head-photo flow: the photo button broadcasts GetScreenTexture, the GetPhoto event puts
 * the captured texture into a preview, and the upload button sends a saved JPEG to the server.
 * Whether the preview RawImage is enabled marks the panel's state: enabled means a photo awaits
 * upload, disabled means it is ready to shoot. AgainTakePhoto resets to the shooting state on
 * entry, on retake, on back and when the success popup closes.
 */
using UnityEngine;
using DG.Tweening;


using UnityEngine.UI;

/// <summary>
/// 拍摄头像界面
/// </summary>
public class ARTakeHeadPanel : BasePanel
{
    //拍照按钮
    private GameObject photoBtn;
    //头像
    private RawImage headPic;
    //上传按钮
    private GameObject upLoading;
    //重拍按钮
    private GameObject again;
    //返回按钮
    private GameObject back;

    //成功界面
    private Transform sucessUpdataHeadPhoto;
    //互动按钮
    private GameObject interaction;
    private GameObject close;

    private GameObject comfirm;

    public override void Awake()
    {
        base.Awake();
        photoBtn = transform.Find("Btn/photoBtn").gameObject;
        EventTriggerListener.Get(photoBtn).onClick = TakePhoto;

        headPic = transform.Find("headportrait").GetComponent<RawImage>();

        upLoading = transform.Find("Btn/uploading").gameObject;
        EventTriggerListener.Get(upLoading).onClick = UpLoadingHeadpic;
        again = transform.Find("Btn/again").gameObject;
        EventTriggerListener.Get(again).onClick = AgainTakePhoto;

        EventCenter.AddListener<Texture2D>(JoinEventType.GetPhoto, GetPhoto);

        back = transform.Find("Btn/back").gameObject;
        EventTriggerListener.Get(back).onClick = Back;

        sucessUpdataHeadPhoto = transform.Find("SucessUpdataHeadPhoto");
        close = transform.Find("SucessUpdataHeadPhoto/close").gameObject;
        EventTriggerListener.Get(close).onClick = CloseHeadSucess;

        interaction = transform.Find("SucessUpdataHeadPhoto/Interaction").gameObject;
        EventTriggerListener.Get(interaction).onClick = Interaction;

        comfirm = transform.Find("SucessUpdataHeadPhoto/comfirm").gameObject;
        EventTriggerListener.Get(comfirm).onClick = Comfirm;

        // Touch-screen mode swaps the popup's interaction button for a confirm button that only
        // closes the popup.
        if (GameFacade.Instances.gameModle == GameModle.TouchScreen)
        {
            Debug.LogError("触屏");
            interaction.SetActive(false);
            comfirm.SetActive(true);
        }
    }

    private void Comfirm(GameObject go)
    {
        CloseHeadSucess(go);
    }

    private void Interaction(GameObject go)
    {
        CloseHeadSucess(go);

        UIManager.Instance.PushPanel(UIPanelType.ARKillSharkPanel);
    }

    //更新头像成功
    public void UpdataHeadPhotoSucess()
    {
        // Hides the preview and its buttons but leaves the photo button at zero scale, so no new
        // photo can be taken until CloseHeadSucess resets through AgainTakePhoto.
        headPic.enabled = false;
        upLoading.SetActive(false);
        again.SetActive(false);
        sucessUpdataHeadPhoto.DOScale(1f, 0.2f).SetEase(Ease.OutBounce);
    }

    //关闭头像更新成功界面
    public void CloseHeadSucess(GameObject go)
    {
        AgainTakePhoto(go);
        sucessUpdataHeadPhoto.DOScale(0f, 0.2f).SetEase(Ease.OutBounce);
    }

    private void Back(GameObject go)
    {
        //重拍界面
        if (headPic.enabled)
        {
            AgainTakePhoto(go);
        }
        else
        {
            UIManager.Instance.PopPanel();
        }
    }

    //再次拍照
    private void AgainTakePhoto(GameObject go)
    {
        headPic.enabled = false;
        upLoading.SetActive(false);
        again.SetActive(false);
        // Restores the photo button, which TakePhoto hid by scaling it to zero.
        photoBtn.transform.localScale = Vector3.one;
    }

    //上传图片
    private void UpLoadingHeadpic(GameObject go)
    {
        string picPath = Application.persistentDataPath + "/headportrait.jpg";
        // If the file is missing, nothing is sent and no feedback is shown.
        if (System.IO.File.Exists(picPath))
        {
            byte[] picBytes = System.IO.File.ReadAllBytes(picPath);

            using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
            {
                // The fields are written in this order: device id, the tag "headportrait", then
                // the picture bytes.
                Util.WriteUtf8String(ms, PlayerPrefs.GetString("joindeviceId"));
                Util.WriteUtf8String(ms, "headportrait");
                Util.WritePIC(ms, picBytes);

                GameFacade.Instances.SendRequest(RequestCode.Drawing, ActionCode.SendHeadPortrait, ms.ToArray());

                // Success is shown from the connection flag at send time, not from any reply.
                if (GameFacade.Instances.isConnect)
                {
                    UpdataHeadPhotoSucess();
                }
            }
        }
    }

    private void TakePhoto(GameObject go)
    {
        EventCenter.Broadcast(JoinEventType.GetScreenTexture);
        upLoading.SetActive(true);
        again.SetActive(true);
        // The preview is not enabled here; that happens when the GetPhoto event arrives.
        photoBtn.transform.localScale = Vector3.zero;

    }

    public void GetPhoto(Texture2D pic)
    {
        headPic.texture = pic;
        headPic.enabled = true;
    }

    public override void OnEnter()
    {
        // Resets before base.OnEnter, so a photo left over from a previous visit is not shown.
        AgainTakePhoto(gameObject);
        base.OnEnter();
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void OnPause()
    {
        base.OnPause();
        group.DOFade(0, .1f);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<Texture2D>(JoinEventType.GetPhoto, GetPhoto);
    }
}
