/*
 * Steers a fish toward random target points inside a box centred on the camera-centre object. It
 * picks a new target when it reaches the current one, when it leaves the screen, or on any trigger
 * contact. Awake must run first, because it finds the camera centre and its parent camera, which
 * Start and every later frame use. Touching an object tagged fodder destroys that object after a
 * short delay and raises the fish's stored energy by one, up to ten. It also updates the energy
 * bar and saves the whole fish dictionary as JSON under the persistent data path.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using LitJson;
using System;
using UnityEngine.UI;
//鱼的移动 碰撞判定以及 相机的锁定
public class FloclContrl : MonoBehaviour
{
    public float Speed = 1.0f;

    Vector3 bound;//中心点
    //变化量
    float BoundOffSet_x = 8f;
    float BoundOffSet_y = 4f;
    float BoundOffSet_z = 9f;


    [HideInInspector]
    RaycastHit hit;

    float mindistances = 100000f;
    //碰到物体的坐标
    Vector3 TriggerPos;

    //是否按下去了
    bool IsPress = false;

    //初始位置
    Vector3 initialPosition;

    //下一个移动的位置
    public Vector3 NextMovementPositoin;

    //上一个移动位置
    public Vector3 OldNextMovementPositoin;

    //相机中心

    GameObject CamCenter;
    Camera camera_Oceam;

    //碰到饲料
    public bool isEat = false;
    private string filePath;
    //一段时间用的 计时器
    private float timer;


    private bool SharkIsEat;

    private bool isFllow;
    private Transform mintran;
    private bool leftScreen;

    private void Awake()
    {
        filePath = Application.persistentDataPath + "/FishAblum/";
        //相机中心
        CamCenter = GameObject.FindGameObjectWithTag("CamCenter");

        //相机
        camera_Oceam = CamCenter.transform.parent.GetComponent<Camera>();

        bound = CamCenter.transform.position;

    }
    // Use this for initialization
    void Start()
    {

        initialPosition = transform.position;

        CaculateNectMovementPosition();
    }
    //计算下一个 移动的位置
    public void CaculateNectMovementPosition()
    {

        //鱼移动的下一个 坐标点
        OldNextMovementPositoin = NextMovementPositoin;

        // Each axis is drawn uniformly within its half-extent, so a centre at (0,0,0) gives x in
        // -8..8, y in -4..4 and z in -9..9.
        float Value_x = UnityEngine.Random.Range(bound.x - BoundOffSet_x, bound.x + BoundOffSet_x);
        float Value_y = UnityEngine.Random.Range(bound.y - BoundOffSet_y, bound.y + BoundOffSet_y);
        float Value_z = UnityEngine.Random.Range(bound.z - BoundOffSet_z, bound.z + BoundOffSet_z);

        NextMovementPositoin = new Vector3(Value_x, Value_y,Value_z);

        // Draws again recursively until the new target differs from the previous one.
        if(OldNextMovementPositoin== NextMovementPositoin)
        {
            print("相同");
            CaculateNectMovementPosition();
        }

    }


    // Update is called once per frame
    void Update()
    {
       
            FishMove();

    }
    //判断是否在视野内
    private void FishMove()
    {
       // Turns gradually toward the target while always moving forward, so the fish swims in
       // curves rather than snapping onto it.
       transform.rotation=Quaternion.Slerp( transform.rotation, Quaternion.LookRotation(NextMovementPositoin -transform.position),1 * Time.deltaTime);

        transform.Translate(Vector3.forward * Speed * Time.deltaTime,Space.Self);

        Vector3 origin = camera_Oceam.WorldToScreenPoint(transform.position);
        //添加边界判定
        //如果超出了 继续计算下一个移动方向
        if ((origin.x>Screen.width|| origin.x<0f|| origin.y<0f|| origin.y>Screen.height) && leftScreen == false)
        {
            leftScreen = true;
            CaculateNectMovementPosition();
        }

        //让鱼移动到 目标点 再重新计算下一个目标点

        if (Vector3.Distance(transform.localPosition, NextMovementPositoin) < 1f)
        {
            leftScreen = false;
            CaculateNectMovementPosition();
        }

    }
    //吃到饲料
    void OnTriggerEnter(Collider collision)
    {

        if (this.transform.tag == "fish" && collision.tag == "fodder")
        {
            //碰到饲料 修改值
            isEat = false;

            ShowResult();
            StartCoroutine(DestroyObj(0.1f, collision.gameObject));
            print("碰到了饲料");
            int energy = FishDIC.Instances.fishdic[this.transform.name]._IP;
            if (energy < 10)
            {
                // The bar shows energy over 10, e.g. energy 3 becomes 4 and fills 0.4.
                transform.Find("Canvas/energy").GetComponent<Image>().fillAmount = (energy + 1)/10f;

                FishDIC.Instances.fishdic[this.transform.name]._IP = energy + 1;
                 string JsonFishData = JsonMapper.ToJson(FishDIC.Instances.fishdic);
                // Rewrites the entire dictionary on each feed, not only this fish.
                File.WriteAllText(filePath + "fish.txt", JsonFishData);
            }

        }

        // Runs for any trigger contact, not only fodder, so every collision sends the fish to a
        // new target.
        CaculateNectMovementPosition();
    }

    private void ShowResult()
    {

    }
    //重置速度
    public void ChangeSpeed()
    {
        Speed = 1f;
    }
    //鱼加食物检测
    IEnumerator DestroyObj(float time, GameObject o)
    {
        yield return new WaitForSeconds(time);

        Destroy(o);

    }
}
