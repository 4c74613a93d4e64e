using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 鲨鱼控制类，降低鲨鱼速度、吃鱼、撞击掉血等
/// </summary>
public class SharkControl : MonoBehaviour
{
    /// <summary>
    /// 鲨鱼移动脚本
    /// </summary>
    private SharkMove sharkMove;

    /// <summary>
    /// 吃鱼效果
    /// </summary>
    private ParticleSystem eatParticle;

    /// <summary>
    /// Sentinel larger than any expected distance. It is put back after a fish is chosen, so every
    /// scan starts from 10000.
    /// </summary>
    private float minDis = 10000;

    private float timers;

    /// <summary>
    /// 鲨鱼血量
    /// </summary>
    private float bood = 1;

    private RaycastHit hit;

    /// <summary>
    /// 鲨鱼被击粒子
    /// </summary>
    public GameObject particle;

    /// <summary>
    /// 鲨鱼血量图片
    /// </summary>
    public Image m_bood;

    /// <summary>
    /// 被撞次数
    /// </summary>
    private int hitcount;


    // Use this for initialization
    private void Start()
    {
        //获取吃鱼效果
        eatParticle = transform.Find("eat fish/greenFireExplosion").GetComponent<ParticleSystem>();
        //获取移动脚本
        sharkMove = GetComponent<SharkMove>();
    }

    /// <summary>
    /// A reactivated shark starts with a full bar, a hit count of zero and a new hunt.
    /// </summary>
    private void OnEnable()
    {
        //重置鲨鱼血量、被撞次数
        m_bood.fillAmount = 1;
        bood = 1;
        hitcount = 0;
        //寻食
        SharkEatFish();
    }

    /// <summary>
    /// 寻食方法
    /// </summary>
    public void SharkEatFish()
    {
        // Each FindNearFish ends by calling this again, so one chain of searches runs. Each extra
        // call starts a second chain.
        StartCoroutine(FindNearFish());
    }

    /// <summary>
    /// 每5秒选择一次最近的鱼，前往捕食
    /// </summary>
    /// <returns></returns>
    private IEnumerator FindNearFish()
    {
        // The wait comes before the scan, so the first hunt begins 5 seconds after the shark is
        // enabled and then repeats every 5 seconds.
        yield return new WaitForSeconds(5f);
        Transform nearestFish = null;

        //查找最近的鱼
        foreach (var fish in Run.allFist)
            if (Vector3.Distance(fish.position, transform.position) < minDis)
            {
                nearestFish = fish;
                // Only a strictly smaller distance replaces the choice, so when distances tie, the
                // earlier fish in Run.allFist wins.
                minDis = Vector3.Distance(fish.position, transform.position);
            }

        //如果最近的鱼不为空
        if (nearestFish != null)
        {
            //调用吃鱼方法
            sharkMove.Eat(nearestFish);
            //重置最小值
            minDis = 10000;
        }

        //重复调用寻找最近的鱼
        SharkEatFish();
    }

    /// <summary>
    /// 显示绿色火焰爆炸
    /// </summary>
    public void ShowEatParticle()
    {
        //播放吃鱼粒子系统
        eatParticle.Play();
    }

    /// <summary>
    /// 鲨鱼被撞击
    /// </summary>
    public void SharkBruise()
    {
        //播放被撞击动画
        GetComponent<Animator>().CrossFade("Bruise", 0.1f);
        //恢复鲨鱼自由移动
        sharkMove.ismove = true;
    }

    // Update is called once per frame
    public void Update()
    {
        ClickThing();
    }

    /// <summary>
    /// 被点击时降低血量
    /// </summary>
    private void ClickThing()
    {
        //检测鼠标点击事件
        if (Input.GetMouseButtonDown(0))
        {
            // Each hit on a "shark"-tagged collider removes 0.05 of the bar. After 8 hits
            // fillAmount is 0.6, and the 20th hit reaches 0 and deactivates this object.
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                //判断点击的是否物体的Tag
                if (hit.transform.tag == "shark")
                {
                    //被撞次数自增
                    hitcount++;
                    //点击鱼的物体播放动画
                    hit.transform.GetComponentInChildren<Animator>().CrossFade("Bruise", 0.05f);
                    //被点击的位置播放被撞击特效
                    particle.transform.localPosition = hit.point;
                    //播放被撞击特效
                    particle.GetComponent<ParticleSystem>().Play();
                    //调整血量比例
                    m_bood.fillAmount = 1 - 0.05f * hitcount;
                    //如果撞击次数达到 20，关闭鲨鱼
                    if (hitcount == 20)
                        gameObject.SetActive(false);
                }
        }
    }
}
