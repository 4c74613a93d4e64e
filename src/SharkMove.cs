using System.Collections;
using System.IO;
using LitJson;
using UnityEngine;

/// <summary>
/// 鲨鱼移动、吃鱼脚本
/// </summary>
public class SharkMove : MonoBehaviour
{
    /// <summary>
    /// 下一步的坐标
    /// </summary>
    public Vector3 NextMovementPositoin;

    /// <summary>
    /// 上一步的坐标
    /// </summary>
    public Vector3 OldNextMovementPositoin;

    /// <summary>
    /// 边界
    /// </summary>
    private Vector3 bound;

    //坐标偏移
    private float BoundOffSet_x = 6;
    /// <summary>
    /// Wander targets are drawn within ±6 on x and z and ±4 on y around the CamCenter position.
    /// </summary>
    private float BoundOffSet_y = 4;
    private float BoundOffSet_z = 6;

    /// <summary>
    /// 鲨鱼移动速度
    /// </summary>
    public float Speed = 1;

    /// <summary>
    /// 是否移动
    /// </summary>
    public bool ismove = true;

    /// <summary>
    /// 中心点
    /// </summary>
    private GameObject CamCenter;

    /// <summary>
    /// 摄像头组件
    /// </summary>
    private Camera camera_Oceam;

    /// <summary>
    /// The fish.txt in this folder is rewritten from the whole dictionary each time a fish is
    /// eaten.
    /// </summary>
    private string fishFilePath;

    /// <summary>
    /// 寻找到的鱼
    /// </summary>
    private Transform fish;

    // Use this for initialization
    private void Awake()
    {
        // Awake needs an object tagged "CamCenter" whose parent holds the Camera. bound is read
        // only here, so moving CamCenter later does not move the wander box.
        fishFilePath = Application.persistentDataPath + "/FishAblum/";
        //查找赋值中心点坐标
        CamCenter = GameObject.FindGameObjectWithTag("CamCenter");
        //获取中心点摄像头
        camera_Oceam = CamCenter.transform.parent.GetComponent<Camera>();
        //赋值坐标范围
        bound = CamCenter.transform.position;
        //计算下一步的坐标
        CaculateNectMovementPosition();
        //初始化数据
        Init();
    }

    /// <summary>
    /// 鲨鱼移动
    /// </summary>
    private void FishMove()
    {
        //转动鲨鱼方向
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(NextMovementPositoin - transform.position), 0.5f * Time.deltaTime);
        //向前移动
        transform.Translate(Vector3.forward * Speed * Time.deltaTime, Space.Self);
        //将下一步的坐标转成2D坐标
        Vector3 NextV3 = camera_Oceam.WorldToScreenPoint(NextMovementPositoin);
        //如果下一步的长度如果有部分超出屏幕的长度，则重新计算下一步的坐标
        if (Beyondthescreen(NextV3)) CaculateNectMovementPosition();
        //如果当前坐标和下一步的坐标小于 1.5，说明快要到目的地，继续计算下一步的坐标
        if (Vector3.Distance(transform.position, NextMovementPositoin) < 1.5f) CaculateNectMovementPosition();
    }

    /// <summary>
    /// 是否超出屏幕决大小
    /// </summary>
    /// <param name="postion"></param>
    /// <returns></returns>
    private bool Beyondthescreen(Vector3 postion)
    {
        //判断当前坐标是否大于屏幕宽或高，或者小于 0
        if (postion.x > Screen.width || postion.x < 0 || postion.y < 0 || postion.y > Screen.height) return true;
        return false;
    }

    /// <summary>
    /// A "fish" collider is eaten only while chasing (ismove false). Touching anything else picks a
    /// new wander target.
    /// </summary>
    private void OnTriggerEnter(Collider collider)
    {
        string Tag = collider.tag;
        //判断碰触区的Tag 是否为鱼的Tag
        if (Tag == "fish")
        {
            //如果ismove 为false
            if (ismove == false)
            {
                //淘汰被吃鱼、播放吃鱼动画
                GetComponent<Animator>().CrossFade("Eat", 0.1f);
                //延时0.5秒调用移除鱼的方法
                StartCoroutine(RemoveFishDely(collider));
            }
        }
        else //重新寻找下一步的坐标
            CaculateNectMovementPosition();
    }

    /// <summary>
    /// 延时0.5秒移除鱼类和相关数据
    /// </summary>
    /// <param name="collider"></param>
    /// <returns></returns>
    private IEnumerator RemoveFishDely(Collider collider)
    {
        // The half-second wait lets the Eat cross-fade play before the fish disappears. The shark
        // keeps chasing until ismove is reset below.
        yield return new WaitForSeconds(0.5f);
        Debug.Log("鱼死被吃了");
        //播放吃鱼粒子系统
        GetComponent<SharkControl>().ShowEatParticle();
        //销毁被吃的鱼物体
        Destroy(collider.gameObject);
        //从列表中移除被吃的鱼类
        Run.allFist.Remove(collider.transform);
        //从字典中移除被吃的鱼类
        FishDIC.Instances.fishdic.Remove(collider.gameObject.name);
        //Json化字典
        string json = JsonMapper.ToJson(FishDIC.Instances.fishdic);
        //将Json写入相关鱼类数据中
        File.WriteAllText(fishFilePath + "fish.txt", json);
        //卸载包体中没使用过的资源
        Resources.UnloadUnusedAssets();
        //手动释放内存
        System.GC.Collect();
        // Destroy takes effect at the end of the frame, so the fish's transform and name are still
        // readable for the list and dictionary removal. Wandering resumes only after the album is
        // saved.
        ismove = true;
    }

    /// <summary>
    /// 数据初始化
    /// </summary>
    public void Init()
    {
        //寻找的鱼设置为 null
        fish = null;
        //是否移动设置为 true
        ismove = true;
    }

    /// <summary>
    /// 计算下一步的坐标
    /// </summary>
    public Vector3 CaculateNectMovementPosition()
    {
        //上一步的坐标设置为最后赋值的坐标
        OldNextMovementPositoin = NextMovementPositoin;
        //随机x坐标
        float x = Random.Range(bound.x - BoundOffSet_x, bound.x + BoundOffSet_x);
        //随机y坐标
        float y = Random.Range(bound.y - BoundOffSet_y, bound.y + BoundOffSet_y);
        //随机z坐标
        float z = Random.Range(bound.z - BoundOffSet_z, bound.z + BoundOffSet_z);
        //最后计算的坐标
        NextMovementPositoin = new Vector3(x, y, z);
        //将下一步的坐标转换到2d平面
        Vector3 nextScreen = camera_Oceam.WorldToScreenPoint(NextMovementPositoin);
        //如果上一步到下一步的距离小于1 或者 下一步已在屏幕外，重新寻找下一步如果物体有部分超出屏幕的长度，则重新计算下一步的坐标
        if (Vector3.Distance(OldNextMovementPositoin, NextMovementPositoin) < 1 || Beyondthescreen(nextScreen))
            CaculateNectMovementPosition();
        //返回下一步的坐标
        return NextMovementPositoin;
    }

    // Update is called once per frame
    private void Update()

    {
        //如果正在移动状态为true
        if (ismove)
        {
            //进行鲨鱼移动
            FishMove();
        }
        else
        {
            //鲨鱼坐标转向鱼类坐标
            transform.LookAt(fish);
            //如果没有找到鱼，直接跳出执行
            if (fish == null)
            {
                // A destroyed or missing target returns the shark to wandering on the same frame.
                ismove = true;
                return;
            }

            //鲨鱼移动到被吃到鱼的坐标
            transform.position = Vector3.MoveTowards(transform.position, fish.position, Time.deltaTime * 3.5f);
        }
    }

    /// <summary>
    /// 吃鱼方法
    /// </summary>
    public void Eat(Transform target)
    {
        // Switches Update to a straight chase at 3.5 units per second. The fish is only eaten when
        // the trigger in OnTriggerEnter fires.
        ismove = false;
        fish = target;
    }
}
