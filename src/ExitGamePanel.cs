/*
 * Runs a plain quit dialog that scales in and out with DOTween. "OK" quits the app and "Cancel"
 * shrinks the panel to zero. Escape on Android opens it, and every frame the labels are set from
 * the stored language.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 退出游戏
/// </summary>
public class ExitGamePanel : MonoBehaviour
{
    public static ExitGamePanel _Instance;
    public Text QuitCancel;

    private GameObject CancelBtn;

    public Text QuitSure;

    public Text QuitTip;
    private GameObject OkBtn;

    private static ExitGamePanel _Ins
    {
        get { return _Instance; }
    }

    private void Awake()
    {
        // The public static field points to the last panel to wake, so other code can call
        // OpenQuitGamePanel on it.
        _Instance = this;
        CancelBtn = transform.Find("BG/Canecl").gameObject;
        OkBtn = transform.Find("BG/OK").gameObject;
        EventTriggerListener.Get(CancelBtn).onClick = __CancelBtn;
        EventTriggerListener.Get(OkBtn).onClick = __OkBtn;
    }

    public void OpenQuitGamePanel()
    {
        transform.DOScale(Vector3.one, 0.5f);
    }

    private void __CancelBtn(GameObject go)
    {
        // Scaling to zero hides the panel without deactivating it, so Update and Escape still
        // work.
        transform.DOScale(Vector3.zero, 0.5f);
    }

    private void __OkBtn(GameObject go)
    {
        Application.Quit();
    }

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
            if (Input.GetKeyDown(KeyCode.Escape))
                transform.DOScale(Vector3.one, 0.5f);

        // Only the exact value "EN" selects English; every other value gives the Chinese labels.
        if (PlayerPrefs.GetString("_Luanguage") == "EN")
        {
            QuitTip.text = "Are you sure you want to exit？";
            QuitSure.text = "Yes";
            QuitCancel.text = "No";
        }
        else
        {
            QuitTip.text = "确定退出？";
            QuitSure.text = "确定";
            QuitCancel.text = "取消";
        }
    }
}
