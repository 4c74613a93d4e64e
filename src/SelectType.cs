using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class SelectType : MonoBehaviour
{
    public Button m_BtnPaint;
    public Button m_BtnActive;
    // Start is called before the first frame update
    void Start()
    {
        m_BtnPaint.onClick.AddListener(ClickBtnPaint);
        m_BtnActive.onClick.AddListener(ClickBtnActive);
    }
    /// <summary>
    /// 点击游戏拍摄按钮
    /// </summary>
    private void ClickBtnPaint()
    {
        // "phoneNum" is stored by RegistPanel once the phone number is verified or registered. If
        // it is present, the login scene is skipped.
        if (PlayerPrefs.HasKey("phoneNum"))
        {
            SceneManager.LoadSceneAsync("Menu");
            return;
        }
        SceneManager.LoadSceneAsync("LoginIn");
    }
    /// <summary>
    /// 点击活动参与按钮
    /// </summary>
    private void ClickBtnActive()
    {
        SceneManager.LoadSceneAsync("JoinStart");

    }

    // Update is called once per frame
    void Update()
    {

    }
}
