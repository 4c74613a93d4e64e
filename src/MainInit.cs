using UnityEngine;

public class MainInit : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        //打开启动页面
        UIManager.Instance.PushPanel(UIPanelType.MainStartPanel);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
