/*
 * Turns phone motion into fishing-rod commands. Start finds the FishingRod object, enables the
 * gyroscope and registers under RequestCode.Fishing. Each frame, Update reads gravity-free
 * acceleration on z to cast or pull the rod and device tilt on x to steer it. Each action plays an
 * Animator state, broadcasts a label for the UI, and sends the stored device id followed by an
 * action word with ActionCode.SendGroy. Responses only set a flag, which Update turns into a
 * ShowSucessFishing broadcast on the main thread.
 */
using UnityEngine;

public class FishingRequest : BaseRequest
{
    private Gyroscope gyroscope;

    private Animator fishRodAni;
    private GameObject fishRod;
    /// <summary>
    /// True after a cast and false after a pull: casts and pulls must alternate, and steering works
    /// only while it is true.
    /// </summary>
    private bool control;
    /// <summary>
    /// Time spent with z beyond ±1; it keeps its value when z returns inside that band, so separate
    /// short spikes add up.
    /// </summary>
    private float times;
    /// <summary>
    /// Shared by both steering directions.
    /// </summary>
    private float leftTime;
    private float rightTime;

    /// <summary>
    /// Rod yaw in degrees, kept between −40 and 40 and reset to 0 by a pull.
    /// </summary>
    private float angle;
    /// <summary>
    /// Set on the socket receive thread, then read and cleared in Update.
    /// </summary>
    private bool isrecive;

    public override void Start()
    {
        // The codes are set before base.Start, which registers this object under requestCode.
        actionCode = ActionCode.SendGroy;
        requestCode = RequestCode.Fishing;
        // The scene must contain an object named FishingRod that has an Animator.
        fishRod = GameObject.Find("FishingRod");
        fishRodAni = fishRod.GetComponent<Animator>();
        gyroscope = Input.gyro;
        gyroscope.enabled = true;
        base.Start();
    }
    public override void SendRequest(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        base.SendRequest(requestCode, actionCode, data);
    }

    public override void OnHandleResponse(RequestCode requestCode, ActionCode actionCode, byte[] data)
    {
        base.OnHandleResponse(requestCode, actionCode, data);
        // The response content is ignored; any response for this code counts as a catch.
        isrecive = true;
    }

    private void Update()
    {
        if (isrecive)
        {
            isrecive = false;
            EventCenter.Broadcast(JoinEventType.ShowSucessFishing);
        }
        GroyUpadte();
    }




    private void GroyUpadte()
    {
        Vector3 accelerator = gyroscope.userAcceleration;
        // z at or above 1 for more than 0.2 s (about 13 frames at 60 fps) pulls the rod, but only
        // after a cast.
        if (accelerator.z >= 1)
        {
            times += Time.deltaTime;
            if (times > 0.2f&&control==true)
            {
                times = 0;
                control = false;
                fishRodAni.CrossFade("la", 0.001f);
                // A pull resets the world rotation and the steering angle, so the next cast starts
                // centred.
                fishRod.transform.eulerAngles = Vector3.zero;
                angle = 0;
                EventCenter.Broadcast(JoinEventType.ShowFishOperation, "拉杆");

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                    Util.WriteUtf8String(stream, "la");
                    SendRequest(requestCode, actionCode, stream.ToArray());
                }
            }
        }
        else if (accelerator.z <= -1)
        {
            // z at or below −1 for the same time casts the rod, but only after a pull.
            times += Time.deltaTime;
            if (times > 0.2f&&control==false)
            {
                times = 0;
                control = true;
                fishRodAni.CrossFade("fang", 0.001f);
                EventCenter.Broadcast(JoinEventType.ShowFishOperation, "放杆");

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                    Util.WriteUtf8String(stream, "fang");
                    SendRequest(requestCode, actionCode, stream.ToArray());
                }
            }
        }

        // Tilt past 0.3 on x steers: every 0.1 s of tilt moves the rod 1.5°, so starting from 0 it
        // reaches the ±40 clamp after 27 steps, about 2.7 s.
        if (Input.acceleration.x < -0.3)
        {
            leftTime += Time.deltaTime;
            if (leftTime >= 0.1f&&control)
            {
                angle -= 1.5f;
                angle = Mathf.Clamp(angle, -40, 40);
                // Pitch stays at −25; only yaw follows angle.
                fishRod.transform.localEulerAngles = new Vector3(-25, angle, 0);
                EventCenter.Broadcast(JoinEventType.ShowFishOperation, "左移");
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                    Util.WriteUtf8String(stream, "left");
                    SendRequest(requestCode, actionCode, stream.ToArray());
                }
                leftTime = 0;
            }
        }
        else if (Input.acceleration.x > 0.3)
        {
            leftTime += Time.deltaTime;
            if (leftTime >= 0.1f&&control)
            {
                angle += 1.5f;
                angle = Mathf.Clamp(angle, -40, 40);
                fishRod.transform.localEulerAngles = new Vector3(-25, angle, 0);
                EventCenter.Broadcast(JoinEventType.ShowFishOperation, "右移");
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                    Util.WriteUtf8String(stream, "right");
                    SendRequest(requestCode, actionCode, stream.ToArray());
                }
                leftTime = 0;
            }
        }
    }
    /// <summary>
    /// 编辑器
    /// </summary>
    private void GroyUpadateEditor()
    {
        // Keyboard version of the same controls: Q casts and W pulls on a key press with no timer,
        // and A or D steer every 0.2 s while held. The words sent here are fanggan and lagan
        // rather than fang and la.
        if (Input.GetKeyDown(KeyCode.Q) && control == false)
        {
            times = 0;
            control = true;
            fishRodAni.CrossFade("fang", 0.001f);
            EventCenter.Broadcast(JoinEventType.ShowFishOperation, "放杆");

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                Util.WriteUtf8String(stream, "fanggan");
                SendRequest(requestCode, actionCode, stream.ToArray());
            }
        }
        if (Input.GetKeyDown(KeyCode.W) && control == true)
        {
            control = false;
            fishRodAni.CrossFade("la", 0.001f);
            fishRod.transform.eulerAngles = Vector3.zero;
            angle = 0;
            EventCenter.Broadcast(JoinEventType.ShowFishOperation, "拉杆");

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                Util.WriteUtf8String(stream, "lagan");
                SendRequest(requestCode, actionCode, stream.ToArray());
            }
        }


        // A and D both add to leftTime, so holding both keys shortens the wait between steps.
        if (Input.GetKey(KeyCode.A))
        {
            leftTime += Time.deltaTime;
            if (leftTime >= 0.2f&&control)
            {
                angle -= 1.5f;
                angle = Mathf.Clamp(angle, -40, 40);
                fishRod.transform.localEulerAngles = new Vector3(-25, angle, 0);
                EventCenter.Broadcast(JoinEventType.ShowFishOperation, "左移");
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                    Util.WriteUtf8String(stream, "left");
                    SendRequest(requestCode, actionCode, stream.ToArray());
                }
                leftTime = 0;
            }

        }

        if (Input.GetKey(KeyCode.D))
        {
            leftTime += Time.deltaTime;
            if (leftTime >= 0.2f && control)
            {
                angle += 1.5f;
                angle = Mathf.Clamp(angle, -40, 40);
                fishRod.transform.localEulerAngles = new Vector3(-25, angle, 0);
                EventCenter.Broadcast(JoinEventType.ShowFishOperation, "右移");
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    Util.WriteUtf8String(stream, PlayerPrefs.GetString("joindeviceId"));
                    Util.WriteUtf8String(stream, "right");
                    SendRequest(requestCode, actionCode, stream.ToArray());
                }
                leftTime = 0;
            }

        }

    }
}
