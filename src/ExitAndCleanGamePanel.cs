/*
 * Runs a quit dialog that can also wipe the saved fish records. Awake finds the two buttons and
 * binds them. Escape on Android scales the panel up, and every frame the labels are set from the
 * stored language. "OK" empties the fish dictionary, saves it and quits, and "Cancel" quits at
 * once.
 */
using System.IO;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 退出并且清除鱼的记录
/// </summary>
public class ExitAndCleanGamePanel : MonoBehaviour
{
    public Text QuitCancel;

    private GameObject CancelBtn;

    public Text QuitSure;

    public Text QuitTip;

    private string fishFilePath;
    private GameObject OkBtn;

    private void Awake()
    {
        // This folder holds fish.txt, the JSON file that also stores the fish dictionary after a
        // shark eats a fish.
        fishFilePath = Application.persistentDataPath + "/FishAblum/";
        CancelBtn = transform.Find("BG/Canecl").gameObject;
        OkBtn = transform.Find("BG/OK").gameObject;
        // The child paths "BG/Canecl" and "BG/OK" must exist, or gameObject throws in Awake.
        EventTriggerListener.Get(CancelBtn).onClick = __CancelBtn;
        EventTriggerListener.Get(OkBtn).onClick = __OkBtn;
    }

    public void OpenQuitGamePanel()
    {
        transform.DOScale(Vector3.one, 0.5f);
    }

    /// <summary>
    /// This button quits as well, but it leaves the fish file untouched.
    /// </summary>
    private void __CancelBtn(GameObject go)
    {
        Application.Quit();
    }

    private void __OkBtn(GameObject go)
    {
        Debug.Log(fishFilePath + "fish.txt");
        if (File.Exists(fishFilePath + "fish.txt"))
        {
            // The dictionary is cleared in memory first, so the JSON written is that of an empty
            // dictionary. If no file exists yet, nothing is cleared or written.
            FishDIC.Instances.fishdic.Clear();
            var json = JsonMapper.ToJson(FishDIC.Instances.fishdic);
            Debug.Log(json);
            File.WriteAllText(fishFilePath + "fish.txt", json);
        }

        Application.Quit();
    }

    private void Update()
    {
        // Escape only opens the panel; it never closes it.
        if (Application.platform == RuntimePlatform.Android)
            if (Input.GetKeyDown(KeyCode.Escape))
                transform.DOScale(Vector3.one, 0.5f);

        // Labels are English only when the stored language is exactly "EN"; any other value, or
        // none, gives Chinese.
        if (PlayerPrefs.GetString("_Luanguage") == "EN")
        {
            QuitTip.text = "Remove all fish and exit ? ";
            QuitSure.text = "Yes";
            QuitCancel.text = "No";
        }
        else
        {
            QuitTip.text = "是否清除所有鱼类并且退出？";
            QuitSure.text = "是";
            QuitCancel.text = "否";
        }
    }
}
