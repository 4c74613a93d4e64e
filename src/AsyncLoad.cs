/*
 * Runs a two-step scene change through a "Loading" scene. A caller passes the target scene to the
 * static AsyncLoading method, which stores it and opens "Loading". The AsyncLoad in that scene
 * then starts the coroutine on Start, which loads the stored scene in the background, fills the
 * bar and switches scenes only once the bar is nearly full.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 异步加载模块
/// </summary>
public class AsyncLoad : MonoBehaviour
{
    /// <summary>
    /// 进度条
    /// </summary>
    public Image sl;
    public static bool istrue;

    /// <summary>
    /// 即将要加载的场景名
    /// </summary>
    static string nextSence = "Menu";
    /// <summary>
    /// 当前实例
    /// </summary>
    static AsyncLoad Instances;

    public static AsyncLoad instances
    {
        get { return Instances; }
    }
    private void Awake()
    {
        // The last instance to wake is the one the static instances property returns.
        Instances = this;
    }
    // Use this for initialization
    void Start()
    {
        StartCoroutine(Load());
    }

    /// <summary>
    /// 加载下一个场景
    /// </summary>
    /// <param name="sceneName"></param>
    public static void AsyncLoading(string sceneName)
    {
        // The name must be stored before "Loading" opens, because Load reads it from that scene's
        // Start.
        nextSence = sceneName;
        SceneManager.LoadScene("Loading");
    }

    IEnumerator Load()
    {
        float progaressValue = 0;
        AsyncOperation ao = SceneManager.LoadSceneAsync(nextSence);
        ao.allowSceneActivation = false; //阻止当异步加载完成自动切换，默认为true
        while (!ao.isDone)
        {
            // Unity reports 0.9 once a load held by allowSceneActivation = false is ready, so that
            // value ends the wait.
            if (ao.progress >= 0.9f)
                break;
            if (progaressValue < 0.9f)
            {
                // The bar grows by 0.04 a frame and stops at 0.9 until the real load is ready.
                progaressValue += 0.04f;
                yield return new WaitForEndOfFrame();
                sl.fillAmount = progaressValue;
            }
            else
            {
                yield return null;
            }
        }
        // From the bar's current value the fill goes on to at least 0.97, e.g. from 0.40 it takes
        // 15 frames to reach about 1.00.
        while(progaressValue<0.97)
        {
            progaressValue += 0.04f;
            yield return new WaitForEndOfFrame();
            sl.fillAmount = progaressValue;
            
        }
        ao.allowSceneActivation = true;
    }
    // Update is called once per frame
    void Update()
    {
    }
}
