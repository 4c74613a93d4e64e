/*
 * UI panel base that drives a CanvasGroup. Entering or resuming enables raycasts and fades alpha
 * to 1 over 0.2 seconds. Pausing only disables raycasts, and exiting fades alpha to 0.
 */
using UnityEngine;
using DG.Tweening;
public class BasePanel : MonoBehaviour
{
    protected CanvasGroup group;
    public virtual void Awake()
    {
        group = transform.GetComponent<CanvasGroup>();
    }
    public virtual void OnEnter()
    {
        group.blocksRaycasts = true;
        group.DOFade(1, 0.2f);
    }
    //重载：主要是用在当打开已经存在过的面板时再传一个名字过来让里面不重复执行初始化的内容
    public virtual void OnEnter(string names)
    {
        // No fade runs here, so alpha keeps whatever value it already has.
        group.blocksRaycasts = true;
    }

    public virtual void OnPause()
    {
        group.blocksRaycasts = false;

    }

    public virtual void OnResume()
    {
        group.blocksRaycasts = true;
        group.DOFade(1, 0.2f);
    }

    public virtual void OnExit()
    {
        group.blocksRaycasts = false;
        group.DOFade(0, 0.2f);
    }
}
