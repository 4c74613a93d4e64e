/*
 * Steers one fish around a box centred on the CamCenter child of the fish tank camera. The fish
 * turns toward a random waypoint and swims forward, and it draws a new waypoint once it is within
 * 1 unit. Eat makes it home in on a target until that target is destroyed.
 */
using DG.Tweening;
using UnityEngine;

//水族箱内单条鱼控制器，控制移动，随机选择坐标系全局哪个坐标
//该脚本需要挂载于单独鱼身上

public class JoinFloclContrl : MonoBehaviour
{
    //运动速度
    public float Speed = 1f;

    /// <summary>
    /// These are the half-sizes of the box around CamCenter: with the centre at (0,0,0), waypoints
    /// fall between -5 and 5 in x and z, and between -4 and 4 in y.
    /// </summary>
    private float BoundOffSet_x = 5;
    private float BoundOffSet_y = 4;
    private float BoundOffSet_z = 5;

    //界限区域 全局坐标  //random.range 重载是小于的 //边界判定误差值
    private Vector3 bound;

    public Vector3 NextMovementPositoin;

    public bool ismove = true;

    public Vector3 OldNextMovementPositoin;

    private Transform CamCenter;
    private Camera camera_Oceam;
    private Transform bubble;

    private void Awake()
    {
        camera_Oceam = GameObject.Find("FishTankCamera").GetComponent<Camera>();
        CamCenter = camera_Oceam.transform.Find("CamCenter");
        // The box centre is read only once, so moving the camera later does not move the box.
        bound = CamCenter.position;
        CaculateNectMovementPosition();
    }

    //鱼自由移动
    private void FishMove()
    {
        // Slerping by Speed times the frame time eases the heading toward the waypoint instead of
        // snapping to it.
        transform.rotation =
            Quaternion.Slerp(transform.rotation,
                             Quaternion.LookRotation(NextMovementPositoin - transform.position),
                             Speed * Time.deltaTime);
        transform.Translate(Vector3.forward * Speed * Time.deltaTime, Space.Self);
        camera_Oceam.WorldToScreenPoint(NextMovementPositoin);
        if (Vector3.Distance(transform.position, NextMovementPositoin) < 1f) {
            CaculateNectMovementPosition();
        }
    }

    //判定坐标投影到画布，是否超出画布范围
    private bool Beyondthescreen(Vector3 postion)
    {
        float x = postion.x;
        float y = postion.y;
        // A point counts as off screen when it lies outside 0 to Screen.width or 0 to
        // Screen.height; depth is not checked.
        if (x > Screen.width || x < 0 || y < 0 || y > Screen.height) {
            return true;
        }
        else {
            return false;
        }
    }

    //碰撞器碰撞函数
    private void OnTriggerEnter(Collider collider)
    {
        if (transform.tag == "fish") {
        }
    }

    //计算下一个移动的位置
    public Vector3 CaculateNectMovementPosition()
    {
        OldNextMovementPositoin = NextMovementPositoin;
        float x = UnityEngine.Random.Range(bound.x - BoundOffSet_x, bound.x + BoundOffSet_x);
        float y = UnityEngine.Random.Range(bound.y - BoundOffSet_y, bound.y + BoundOffSet_y);
        float z = UnityEngine.Random.Range(bound.z - BoundOffSet_z, bound.z + BoundOffSet_z);
        NextMovementPositoin = new Vector3(x, y, z);
        Vector3 sceneposition = camera_Oceam.WorldToScreenPoint(NextMovementPositoin);
        if (OldNextMovementPositoin == NextMovementPositoin || Beyondthescreen(sceneposition))
        {
            // Keeps retrying by recursion until a waypoint differs from the previous one and
            // projects onto the screen.
            CaculateNectMovementPosition();
        }
        return NextMovementPositoin;
    }

    //鱼贪吃
    private void Update()
    {
        if (ismove) {
            FishMove();
        }
        else {
            transform.LookAt(bubble);
            // A destroyed target compares equal to null, which returns the fish to free movement.
            if (bubble == null) {
                ismove = true;
            }
            else {
                // Approaches the target at 3 units per second, whatever Speed is set to.
                transform.position = Vector3.MoveTowards(this.transform.position, bubble.position, Time.deltaTime * 3);
            }
        }
    }

    public void Eat(Transform target)
    {
        ismove = false;
        this.bubble = target;
    }
}
