/*
 * Captures a tracked coloured page and shows it on a 3D model. When the tracker reports the target
 * and both cube markers render, Update starts the wait countdown. The countdown clears the UI,
 * captures the full screen and hands the capture and the plane's model-view-projection matrix to
 * the plane's material. wait01 then hides the capture camera, shows the model and copies that
 * camera's render texture into the shared static renderTexture. The copy is saved as the object's
 * name plus .jpg in FishAblum and the fish is registered in FishDIC and fish.txt. Losing a marker
 * before the model shows calls again, which restores the scan state. State is shared through
 * DefaultTrackableEventHandler's static timeCount and count and through
 * ARSceneManager._INSTANCES.MainPanel.
 */
using System.Collections;
using UnityEngine;
using Vuforia;
using UnityEngine.SceneManagement;
using System.IO;
using LitJson;

public class ColorFruit_applepig : MonoBehaviour
{

    public GameObject plane;
    public GameObject modelObj;
    public GameObject plane_red;
    public GameObject plane_green;
    string deviceId = "";
    Texture2D tex;
    Transform currentModel;
    public static Texture2D renderTexture;
    public GameObject cube01;
    public GameObject cube02;
    DefaultTrackableEventHandler trackableHandler;
    is_render cubeRender1, cubeRender2;
    bool countdownReady, redFrameReady, pd;
    public GameObject cameras;
    string ff;
    bool isStopped;
    IEnumerator coroutine;
    bool hadShowModel;
    void Start()
    {
        modelObj.SetActive(false);
        CreateFolder(Application.persistentDataPath, "/FishPic");

        // PlayerPrefs.GetString returns an empty string for a missing key, so the empty check is
        // what creates the ID once; the ID is the current date-time plus a number from 0 to 98.
        if (PlayerPrefs.GetString("deviceId") == null || PlayerPrefs.GetString("deviceId") == "")
        {
            PlayerPrefs.SetString("deviceId", System.DateTime.Now + Random.Range(0, 99).ToString());
            deviceId = PlayerPrefs.GetString("deviceId");
        }
        else
        {
            deviceId = PlayerPrefs.GetString("deviceId");
        }

        DefaultTrackableEventHandler.timeCount.text = "";

        // Without a child named Model, wait01 never saves the capture.
        currentModel = transform.Find("Model");
        redFrameReady = true;
        countdownReady = true;
        // The script must sit directly under an object carrying DefaultTrackableEventHandler.
        trackableHandler = transform.parent.GetComponent<DefaultTrackableEventHandler>();
        cubeRender1 = cube01.GetComponent<is_render>();
        cubeRender2 = cube02.GetComponent<is_render>();
        // Assigned here so Update's StopCoroutine has an enumerator before any countdown has
        // started.
        coroutine = wait();
    }

    void Update()
    {

        // countdownReady lets the countdown start only once per detection; again() re-opens it.
        if (trackableHandler.ismesh && cubeRender1.isRendering && cubeRender2.isRendering && (countdownReady))
        {
            // A fresh enumerator is needed per countdown, because a finished or stopped one does
            // not run again.
            coroutine = wait();
            plane_green.SetActive(true);
            plane_red.SetActive(false);
            countdownReady = false;
            redFrameReady = false;
            StartCoroutine(coroutine);
        }
        // Losing either cube cancels the countdown. If this page's countdown was running and the
        // model has not been shown, it also resets the shared UI, once per loss.
        if (!(cubeRender1.isRendering && cubeRender2.isRendering))
        {
            StopCoroutine(coroutine);
            // wait reads this flag after its first second.
            isStopped = true;
            if (!hadShowModel && !countdownReady)
            {
                again();
                DefaultTrackableEventHandler.timeCount.text = "";
            }
            // redFrameReady makes the red frame appear once per loss instead of every frame.
            if (redFrameReady)
            {
                plane_red.SetActive(true);
                plane_green.SetActive(false);
                redFrameReady = false;
            }
        }
        if (!trackableHandler.ismesh)
        {
            pd = true;
        }
    }

    public void again()
    {
        countdownReady = true;
        redFrameReady = true;
        pd = true;
        cameras.SetActive(true);
        plane_green.SetActive(false);
        plane_red.SetActive(false);
        modelObj.SetActive(false);
        ARSceneManager._INSTANCES.MainPanel.SetActive(true);
    }

    IEnumerator wait()
    {
        isStopped = false;
        // The countdown shows 1 after one second and captures 0.8 seconds later, 1.8 seconds after
        // detection.
        yield return new WaitForSeconds(1f);
        DefaultTrackableEventHandler.timeCount.text = "1";
        // A loss flagged during the first second resets the page instead of capturing.
        if (isStopped)
        {
            again();
        }
        else
        {
            yield return new WaitForSeconds(0.8f);
            DefaultTrackableEventHandler.timeCount.text = "";
            plane_green.SetActive(false);
            plane_red.SetActive(false);
            // MainPanel is hidden before the end-of-frame read so the UI is left out of the
            // capture, then shown again below.
            ARSceneManager._INSTANCES.MainPanel.SetActive(false);
            yield return new WaitForEndOfFrame();

            int w = Screen.width;
            int h = Screen.height;
            tex = new Texture2D(w, h, TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, 0, w, h), 0, 0, true);
            tex.Apply();

            // GetGPUProjectionMatrix adapts the camera projection to the graphics API. With P * V
            // * M the plane's vertices go to clip space, and the matrix holds the plane's pose at
            // the moment of capture.
            Matrix4x4 P = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
            Matrix4x4 V = Camera.main.worldToCameraMatrix;
            Matrix4x4 M = plane.GetComponent<Renderer>().localToWorldMatrix;
            Matrix4x4 MVP = P * V * M;
            plane.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", MVP);
            plane.GetComponent<Renderer>().material.mainTexture = tex;
            plane.SetActive(true);

            ARSceneManager._INSTANCES.MainPanel.SetActive(true);
            StartCoroutine(wait01());
        }
    }

    IEnumerator wait01()
    {
        yield return new WaitForSeconds(0.4f);
        cameras.SetActive(false);
        modelObj.SetActive(true);
        hadShowModel = true;
        // ReadPixels reads from the active render target, so the capture camera's target texture
        // is made active first.
        RenderTexture tt = cameras.GetComponent<Camera>().targetTexture;
        RenderTexture.active = tt;
        // The previous page's capture is saved by now; only the newest one is kept.
        if (renderTexture != null) Destroy(renderTexture);
        renderTexture = new Texture2D(tt.width, tt.height);
        renderTexture.ReadPixels(new Rect(0, 0, tt.width, tt.height), 0, 0);
        renderTexture.Apply();

        if (currentModel != null)
        {
            GameObject setT = GameObject.FindGameObjectWithTag("setTexture");
            // The scene name chooses the saver: SavePic calls FileHelper.CreateFolder on FishAblum
            // first, while SendPic writes into it directly.
            if (SceneManager.GetActiveScene().name == "ARPictureBooks")
            {
                StartCoroutine(SavePic(renderTexture));
            }
            else
            {
                StartCoroutine(SendPic(renderTexture));
            }
        }
    }

    IEnumerator SendPic(Texture2D renderTex)
    {
        string fishAlumPath = Application.persistentDataPath + "/FishAblum/";
        DefaultTrackableEventHandler.count++;
        yield return new WaitForEndOfFrame();
        using (MemoryStream stream = new MemoryStream())
        {
            // Each object name is registered once, with _IP 10 and the current time, and the whole
            // dictionary is rewritten to fish.txt as JSON; the JPG is overwritten on every
            // capture.
            if (!FishDIC.Instances.fishdic.ContainsKey(gameObject.name))
            {
                Fish fis = new Fish();

                fis._Name = gameObject.name;
                fis._IP = 10;
                fis.lastLostTime = System.DateTime.Now;
                FishDIC.Instances.fishdic.Add(gameObject.name, fis);
                string josn = JsonMapper.ToJson(FishDIC.Instances.fishdic);
                File.WriteAllText(fishAlumPath + "fish.txt", josn);
            }
            byte[] bytes = renderTex.EncodeToJPG();
            File.WriteAllBytes(fishAlumPath + gameObject.name + ".jpg", bytes);
            print(stream.Length);
        }
    }

    IEnumerator SavePic(Texture2D renderTex)
    {
        string filePath = Application.persistentDataPath + "/FishAblum/";

        FileHelper.CreateFolder(filePath);
        DefaultTrackableEventHandler.count++;
        yield return new WaitForEndOfFrame();
        // Same registration and JPG write as in SendPic.
        if (!FishDIC.Instances.fishdic.ContainsKey(gameObject.name))
        {
            Fish fis = new Fish();

            fis._Name = gameObject.name;
            fis._IP = 10;
            fis.lastLostTime = System.DateTime.Now;
            FishDIC.Instances.fishdic.Add(gameObject.name, fis);
            string josn = JsonMapper.ToJson(FishDIC.Instances.fishdic);
            File.WriteAllText(filePath + "fish.txt", josn);
        }
        byte[] bytes = renderTex.EncodeToJPG();
        File.WriteAllBytes(filePath + gameObject.name + ".jpg", bytes);

    }
    public string CreateFolder(string path, string FolderName)
    {
        // The path is plain concatenation, so FolderName needs its own leading slash, as in
        // Start's "/FishPic".
        string folder = path + FolderName;
        if (!Directory.Exists(folder))
        {
            Directory.CreateDirectory(folder);
        }
        return folder;
    }

}
