/*
 * Rest reminder that survives scene loads. Every thirty minutes of accumulated time it pauses the
 * game and shows the total minutes played, in English when the stored language is EN. ClosePanel
 * resumes time and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
public class TimeRemindPanel : MonoBehaviour {

    private float sec_time;
	public Text timeCout;
    private int cout;
    // Use this for initialization
    void Start () {
        DontDestroyOnLoad(gameObject);
        transform.GetChild(0).localScale = Vector3.zero;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
    void FixedUpdate()
    {
        sec_time += Time.deltaTime;

        if (sec_time > 60f * 30)
        {
            
            sec_time = 0f;
            cout += 1;
            // While timeScale is 0 the counter stops advancing until ClosePanel restores it.
            Time.timeScale = 0f;
            if (PlayerPrefs.GetString("_Luanguage") == "EN")
            {
                // Example: the second reminder shows 60 minutes.
                timeCout.text = string.Format("You have been playing for  {0}  minutes, please pay attention to rest.", cout * 30);
            }
            else
            {
                timeCout.text = string.Format("你已经连续玩了 {0} 分钟，请注意休息", cout * 30);
            }



            transform.GetChild(0).localScale = Vector3.one;
        }
    }
    public void ClosePanel()
    {
        Time.timeScale = 1;
        transform.GetChild(0).localScale = Vector3.zero;
    }
}
