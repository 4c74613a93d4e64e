/*
 * Controls the main menu scene. Start finds buttons and reminder popups by hierarchy path under
 * Canvas1, binds click handlers through EventTriggerListener, and sets the language indicator from
 * the saved "_Luanguage" value. Popups open and close by tweening scale between 0 and 1. Other
 * buttons load scenes, open the help or quit panels, show the album, or toggle the BadShark
 * object. Update turns the isConnect flag and the result code p into a single success or failure
 * popup.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class btnShiJian : MonoBehaviour
{

    /// <summary>
    /// 主页面
    /// </summary>
    GameObject btnMain, btnscan, btnar, btnset, btnTuisong, btnBG;
    GameObject goAR, againConnect, BGright, BGwrong, close1, close2, close3;
    GameObject connect, connectPlanl;
    /// <summary>
    /// 图鉴按钮
    /// </summary>
    private GameObject btnAlbum;

    /// <summary>
    /// 教程按钮
    /// </summary>
    public GameObject BtnOpenClose,BtnBack;
    public GameObject BtnHelpClose, HelpPanel;
    public GameObject BtnLanguage;
    public GameObject BtnExit;
    public GameObject mQuitPanel;
    /// <summary>
    /// 是否连接
    /// </summary>
    bool isConnect = false;
    /// <summary>
    /// 是否成功
    /// </summary>
    int p;
    public Transform mAlbumRoot;
    public Transform mUICanvas;
    public AlbumManager m_AlbumManager;
    public RectTransform m_AlbumContent;
    public GameObject btnBadShark;
    public GameObject BadShark;
    public GameObject m_ImageTarget_xiaoChou;
    // Use this for initialization
    void Start()
    {
        if (StartVideo.hadCloseActive)
        {
            BtnBack.SetActive(false);
        }
        // These paths must match the Canvas1 hierarchy; GameObject.Find returns null for a missing
        // or inactive object, and the bindings below depend on every lookup succeeding.
        close1 = GameObject.Find("Canvas1/Remind/bgRight/close");
        close2 = GameObject.Find("Canvas1/Remind/bgWrong/close");
        close3 = GameObject.Find("Canvas1/Remind/bgConnect/close");
        BGright = GameObject.Find("Canvas1/Remind/bgRight");
        BGwrong = GameObject.Find("Canvas1/Remind/bgWrong");
        btnBG = GameObject.Find("Canvas1/btn/btnBG");
        btnscan = GameObject.Find("Canvas1/btn/mainbtn");
        btnar = GameObject.Find("Canvas1/btn/AR");
        btnAlbum = GameObject.Find("Canvas1/btn/BtnAlbum");
        goAR = GameObject.Find("Canvas1/Remind/bgRight/GoAR");
        againConnect = GameObject.Find("Canvas1/Remind/bgWrong/AgainConnect");

        connect = GameObject.Find("Canvas1/Remind/bgConnect/Connect");
        connectPlanl = GameObject.Find("Canvas1/Remind");

        // Both connect and againConnect route to BtnConnect, and all three close buttons route to
        // Hide.
        EventTriggerListener.Get(connect).onClick = BtnConnect;
        EventTriggerListener.Get(btnar).onClick = BtnARPictureBooks;
        EventTriggerListener.Get(goAR).onClick = BtnAR;


        EventTriggerListener.Get(BtnLanguage).onClick = SetBtnLanguage;
        EventTriggerListener.Get(BtnExit).onClick = ClickBtnExit;

        EventTriggerListener.Get(btnAlbum).onClick = ClickbtnAlbum;
        EventTriggerListener.Get(againConnect).onClick = BtnConnect;
        EventTriggerListener.Get(close1).onClick = Hide;
        EventTriggerListener.Get(close2).onClick = Hide;
        EventTriggerListener.Get(close3).onClick = Hide;
        EventTriggerListener.Get(BtnHelpClose).onClick = BtnHelpCloseClick;
        EventTriggerListener.Get(BtnOpenClose).onClick = BtnOpenCloseClick;
        EventTriggerListener.Get(BtnBack).onClick = BtnBtnBack;
        EventTriggerListener.Get(btnBadShark).onClick = BtnPutBadShark;
        //检查语言
        if (PlayerPrefs.GetString("_Luanguage") == "EN")
        {
            // Child 0 of the language button serves as the EN indicator; SetBtnLanguage keeps it
            // in step when the language is toggled.
            BtnLanguage.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            BtnLanguage.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 打开帮助面板
    /// </summary>
    /// <param name="go"></param>
    void BtnOpenCloseClick(GameObject go)
    {
        HelpPanel.SetActive(true);
    }
    /// <summary>
    /// 返回开始
    /// </summary>
    /// <param name="go"></param>
    void BtnBtnBack(GameObject go)
    {
        // Loads StartSelectType asynchronously, so the current scene stays active until loading
        // finishes.
        SceneManager.LoadSceneAsync("StartSelectType");
    }
    void BtnPutBadShark(GameObject go)
    {
        if (BadShark.activeSelf)
        {
            BadShark.SetActive(false);
        }
        else
        {
            BadShark.SetActive(true);
        }
    }
    /// <summary>
    /// 关闭帮助面板
    /// </summary>
    /// <param name="go"></param>
    void BtnHelpCloseClick(GameObject go)
    {
        HelpPanel.SetActive(false);
    }

    /// <summary>
    /// 点击图鉴
    /// </summary>
    /// <param name="go"></param>
    void ClickbtnAlbum(GameObject go)
    {
        // The content snaps to x 0 instantly before the album root is scaled to full size, so the
        // album opens scrolled to its start.
        m_AlbumContent.DOAnchorPosX(0, 0);
        m_AlbumManager.FishDetailInfo(m_ImageTarget_xiaoChou);
        mAlbumRoot.transform.localScale = Vector3.one;
        mUICanvas.gameObject.SetActive(false);
    }

    /// <summary>
    /// 开始连接
    /// </summary>
    /// <param name="o"></param>
    void BtnScanClick(GameObject o)
    {
        // Zero-duration scale tweens show the reminder root and the connect box immediately.
        connectPlanl.transform.DOScale(1, 0);
        connect.transform.parent.DOScale(1, 0);
    }


    public void Show(GameObject remind)
    {
        remind.transform.DOScale(1, 0.5f).SetEase(Ease.OutBounce);
    }
    //提醒
    public void Hide(GameObject remind)
    {
        // Ignores its argument and collapses every reminder panel instantly, whichever close
        // button was pressed.
        connectPlanl.transform.DOScale(0, 0);
        connect.transform.parent.DOScale(0, 0);
        BGright.transform.DOScale(0, 0);
        BGwrong.transform.DOScale(0, 0);
    }
    //推送
    void BtnTuiSong(GameObject go)
    {

    }
    //跳转至照片
    void BtnSet(GameObject go)
    {
        SceneManager.LoadScene("PhotoScence");
    }
    /// <summary>
    /// 跳转至AR
    /// </summary>
    void BtnAR(GameObject go)
    {
        Hide(go);
        SceneManager.LoadScene("AROcean");
    }
    /// <summary>
    /// 切换语言
    /// </summary>
    void SetBtnLanguage(GameObject o)
    {
        // Flips the shared "_Luanguage" key between EN and CH; ChangeLanguae.Init and QuizzesPanel
        // read the stored value, and the child indicator is updated to match.
        if (PlayerPrefs.GetString("_Luanguage") == "EN")
        {
            PlayerPrefs.SetString("_Luanguage", "CH");
            o.transform.GetChild(0).gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetString("_Luanguage", "EN");
            o.transform.GetChild(0).gameObject.SetActive(true);

        }
    }

    /// <summary>
    /// 退出游戏点击事件
    /// </summary>
    /// <param name="o"></param>
    void ClickBtnExit(GameObject o)
    {
        mQuitPanel.transform.DOScale(Vector3.one, 0.5f);
    }
    void BtnARPictureBooks(GameObject go)
    {
        // Only a stored value of exactly "active" opens ARPictureBooks, after unloading unused
        // assets; a missing key or any other value leads to QRCoreActive.
        if (PlayerPrefs.HasKey("__ActiveARPhoto"))
        {
            if (PlayerPrefs.GetString("__ActiveARPhoto") == "active")
            {
                Resources.UnloadUnusedAssets();
                SceneManager.LoadScene("ARPictureBooks");
            }
            else
            {
                SceneManager.LoadScene("QRCoreActive");
            }
        }
        else
        {
            SceneManager.LoadScene("QRCoreActive");
        }
    }
    void BtnConnect(GameObject go)
    {
        // Collapses only the connect box; the reminder root keeps its current scale.
        connect.transform.parent.DOScale(0, 0);
    }

    /// <summary>
    /// 点击主按钮
    /// </summary>
    /// <param name="go"></param>
    void BtnMain(GameObject go)
    {
        // An x scale of exactly 0 counts as collapsed, so a tap expands btnBG with a bounce over
        // 0.5 s. Any other scale, including one caught mid-tween, collapses it over 0.2 s.
        if (btnBG.transform.localScale.x == 0)
        {
            btnBG.transform.DOScaleX(1, 0.5f).SetEase(Ease.OutBounce);
            go.transform.GetChild(0).gameObject.SetActive(true);
        }

        else
        {
            btnBG.transform.DOScaleX(0, 0.2f);
            go.transform.GetChild(0).gameObject.SetActive(false);

        }

    }


    // Update is called once per frame
    void Update()
    {
        // Handles one connection result each time the flag is set: p 0 shows BGright and any other
        // value shows BGwrong. Clearing isConnect stops the popup from being re-shown every frame.
        if (isConnect)
        {
            if (p == 0)
            {
                Show(BGright);
                print("连接成功");
            }
            else
            {
                Show(BGwrong);
                print("连接失败");
            }
            isConnect = false;
        }
    }
}
