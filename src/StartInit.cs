using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

//启动控制器
/*
 * 1、跳转启动页面
 * 2、跳转主页
 * 
 */
public class StartInit : MonoBehaviour
{
    private Transform shark;

    // Start is called before the first frame update
    void Start()
    {
        //第一次进入程序的时候设置设备号
        if (!PlayerPrefs.HasKey("joindeviceId")) {
            // The device id is written only on first launch, from the current tick count, and is
            // kept afterwards.
            PlayerPrefs.SetString("joindeviceId", System.DateTime.Now.Ticks.ToString());
        }

        //打开启动页面
        UIManager.Instance.PushPanel(UIPanelType.StatMainPanel);
        shark = GameObject.Find("Shark").transform;
        // The shark is tweened to x = 16 over 4 s, but the scene switch is invoked after 2 s.
        shark.DOMoveX(16, 4);
        Invoke("GoMainScence", 2f);
    }

    //跳转到主场景
    private void GoMainScence()
    {
        //清除通用弹窗字典
        UIManager.Instance.ClearPlaneDic();
        SceneManager.LoadScene("Main");
    }
    // Update is called once per frame
    void Update()
    {
    }
}
