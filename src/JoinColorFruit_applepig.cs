/*
 * Captures a colored drawing once two tracked marker cubes are both rendering. It shows a green
 * frame and a one-second countdown, then screenshots the screen and projects that image onto a
 * plane using the camera's MVP matrix. Next it reads a camera's render texture and shows the
 * model. Finally it sends the render as JPG with device id and object name, saves it locally, and
 * records the object name in a JSON list. If either cube stops rendering first, the capture
 * coroutine stops and a red frame is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
using UnityEngine;

public class JoinColorFruit_applepig : MonoBehaviour
{
    private GameObject plane;
    private GameObject modelObj;
    private GameObject plane_red;
    private GameObject plane_green;
    private Texture2D tex;
    private Texture2D renderTexture;
    private is_render cubeRender1;
    private is_render cubeRender2;
    private bool countdownReady, redFrameReady;
    private GameObject cameras;
    private IEnumerator coroutine;

    private void Start()
    {
        // countdownReady and redFrameReady are latches, so the green or red switch runs once per
        // change of tracking state rather than every frame.
        redFrameReady = true;
        countdownReady = true;
        modelObj = transform.Find("Model").gameObject;
        plane = transform.Find("instrument/Plane").gameObject;
        plane_red = transform.Find("instrument/red").gameObject;
        plane_green = transform.Find("instrument/green").gameObject;
        cubeRender1 = transform.Find("instrument/Cube1").gameObject.AddComponent<is_render>();
        cubeRender2 = transform.Find("instrument/Cube").gameObject.AddComponent<is_render>();
        cameras = transform.Find("instrument/Camera_A").gameObject;
        // The field holds an enumerator before the first StartCoroutine, so Update always has one
        // to pass to StopCoroutine.
        coroutine = ReadThePigment();
    }

    private void Update()
    {
        // Detection runs only while the model is hidden; once ReadThePigmentNext shows it, the
        // frames stop changing.
        if (!modelObj.activeSelf)
        {
            if (cubeRender1.isRendering && cubeRender2.isRendering && countdownReady && !modelObj.activeSelf)
            {
                plane_green.SetActive(true);
                plane_red.SetActive(false);
                // Clearing countdownReady stops a new capture from starting each frame; only the
                // red branch sets it again.
                countdownReady = false;
                redFrameReady = true;
                // A fresh enumerator is made each time because a stopped one cannot be restarted,
                // and it is stored so the stop below targets this run.
                StartCoroutine(coroutine = ReadThePigment());
            }

            // Losing either cube cancels a capture even mid-way. The latch means the countdown is
            // hidden and the frame turned red only once per loss.
            if (!cubeRender1.isRendering || !cubeRender2.isRendering)
            {
                StopCoroutine(coroutine);
                if (redFrameReady)
                {
                    EventCenter.Broadcast<bool>(JoinEventType.ShowCountDown, false);
                    plane_red.SetActive(true);
                    plane_green.SetActive(false);
                    redFrameReady = false;
                    countdownReady = true;
                }
            }
        }
    }

    IEnumerator ReadThePigment()
    {
        EventCenter.Broadcast<bool>(JoinEventType.ShowCountDown, true);
        // After the one-second countdown both frames are hidden, so they are not in the
        // screenshot.
        yield return new WaitForSeconds(1);
        EventCenter.Broadcast<bool>(JoinEventType.ShowCountDown, false);
        plane_green.SetActive(false);
        plane_red.SetActive(false);
        // Waiting for end of frame lets ReadPixels read the fully rendered screen.
        yield return new WaitForEndOfFrame();
        int width = Screen.width;
        int height = Screen.height;
        tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        tex.Apply();
        var proMatrix = GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false);
        var viewMatrix = Camera.main.worldToCameraMatrix;
        var modelMatrix = plane.GetComponent<Renderer>().localToWorldMatrix;
        // Projection × view × model maps the plane's vertices into clip space for the current
        // camera view; the material gets it along with the screenshot.
        var mvpMatrix = proMatrix * viewMatrix * modelMatrix;
        plane.GetComponent<Renderer>().material.SetMatrix("_MATRIX_MVP", mvpMatrix);
        plane.GetComponent<Renderer>().material.mainTexture = tex;
        plane.SetActive(true);
        StartCoroutine(ReadThePigmentNext());
    }

    IEnumerator ReadThePigmentNext()
    {
        yield return new WaitForEndOfFrame();
        // With the camera disabled, its target texture keeps its last frame. That texture is made
        // active because ReadPixels reads from the active render target.
        cameras.SetActive(false);
        modelObj.SetActive(true);
        RenderTexture rt = cameras.GetComponent<Camera>().targetTexture;
        RenderTexture.active = rt;
        renderTexture = new Texture2D(rt.width, rt.height);
        renderTexture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        renderTexture.Apply();
        StartCoroutine(SendPic(renderTexture));
    }

    IEnumerator SendPic(Texture2D renderTex)
    {
        string filePath = Application.persistentDataPath + "/FishPic/";
        CreateFolder(filePath);
        yield return new WaitForEndOfFrame();

        // The payload is written in order: device id string, this object's name, then the JPG
        // bytes.
        using (MemoryStream ms = new MemoryStream())
        {
            byte[] textureToJPG = renderTex.EncodeToJPG();
            Util.WriteUtf8String(ms, PlayerPrefs.GetString("joindeviceId"));
            Util.WriteUtf8String(ms, gameObject.name);
            Util.WritePIC(ms, textureToJPG);
            GameFacade.Instances.SendRequest(RequestCode.Drawing, ActionCode.SendChartlet, ms.ToArray());
            // The success events depend on the connection flag at this moment; the local save
            // below happens either way.
            if (GameFacade.Instances.isConnect)
            {
                EventCenter.Broadcast(JoinEventType.UpdataFishSucess);
                EventCenter.Broadcast(JoinEventType.FishExist, true);
            }

            // name is the GameObject's name, so the file matches the entry added to the fish list.
            File.WriteAllBytes(filePath  + name + ".jpg", textureToJPG);
            // Each name is added once, and the whole list is rewritten to fish.txt as JSON.
            if (!GameFacade.Instances.fishDicToJson.fishDic.Contains(gameObject.name))
            {
                GameFacade.Instances.fishDicToJson.fishDic.Add(gameObject.name);
                string jsonFishName = JsonMapper.ToJson(GameFacade.Instances.fishDicToJson.fishDic);
                File.WriteAllText(filePath + "fish.txt", jsonFishName);
            }
        }
    }

    /// <summary>
    /// Returns the path unchanged, whether or not it had to be created.
    /// </summary>
    public string CreateFolder(string path)
    {
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return path;
    }
}
