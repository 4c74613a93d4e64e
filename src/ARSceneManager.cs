/*
 * Drives the AR photo screen's panels. Start wires each button through EventTriggerListener, and
 * the head and back buttons swap MainPanel with HeadSetingPanel. The take-photo button captures a
 * square of the screen, shows it on headPhoto, writes it to disk and swaps the bottom bar for the
 * send bar. Awake publishes the instance in _INSTANCES, which other scripts use to toggle
 * MainPanel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class ARSceneManager : MonoBehaviour
{

    public GameObject MainPanel;
    public GameObject HeadSetingPanel;
    public GameObject Bottom_TakePhoto;
    public GameObject SendPhoto;
    public GameObject Btn_Head;
    public GameObject Btn_Back;
    public GameObject Btn_TakePhoto;
    public GameObject Btn_Rest;
    public GameObject Btn_Send;
    public GameObject headPhoto;
    public GameObject ConnectFailPanel;
    public GameObject Btn_ReConnect;
    public GameObject Btn_Close;

    public GameObject ModelParent;
    public Material ma;
    public Camera ShowModel_Camera;
    string deviceId = "";
    private static ARSceneManager INSTTANCE { get { return _INSTANCES; } }
    /// <summary>
    /// Assigned in Awake. With several instances the last one to wake wins, and it stays null until
    /// one has woken.
    /// </summary>
    public static ARSceneManager _INSTANCES;

    void Awake()
    {
        _INSTANCES = this;
    }
    // Use this for initialization
    void Start()
    {
        EventTriggerListener.Get(Btn_Head).onClick = Btn_HeadClick;
        EventTriggerListener.Get(Btn_Back).onClick = Btn_BackClick;
        EventTriggerListener.Get(Btn_TakePhoto).onClick = Btn_TakePhotoClick;
        EventTriggerListener.Get(Btn_Rest).onClick = Btn_RestClick;
        EventTriggerListener.Get(Btn_ReConnect).onClick = Btn_ReConnectClick;
        EventTriggerListener.Get(Btn_Close).onClick = Btn_CloseClick;

    }
    void Btn_HeadClick(GameObject o)
    {
        MainPanel.SetActive(false);
        HeadSetingPanel.SetActive(true);

    }
    void Btn_BackClick(GameObject o)
    {
        Resources.UnloadUnusedAssets();
        MainPanel.SetActive(true);
        HeadSetingPanel.SetActive(false);
        Bottom_TakePhoto.SetActive(true);
        SendPhoto.SetActive(false);
    }
    void Btn_TakePhotoClick(GameObject o)
    {
        StartCoroutine(getTexture());
    }
    void Btn_RestClick(GameObject o)
    {
        Bottom_TakePhoto.SetActive (true);
        SendPhoto.SetActive (false);
    }

    void Btn_ReConnectClick(GameObject o)
    {

    }

    void Btn_CloseClick(GameObject o)
    {
        ConnectFailPanel.SetActive(false);
    }

    IEnumerator getTexture()
    {
        Resources.UnloadUnusedAssets();
        // ReadPixels copies from the frame being rendered, so the capture waits until the frame is
        // complete.
        yield return new WaitForEndOfFrame();
        Texture2D t = new Texture2D(600, 600, TextureFormat.RGB24, false);
        // Reads a 600x600 square centred horizontally and spanning from 400 pixels below to 200
        // above mid-height; on a 1080x1920 screen the rect is (240, 560, 600, 600).
        t.ReadPixels(new Rect(Screen.width / 2 - 300, Screen.height / 2 - 400, 600, 600), 0, 0, false);
        t.Apply();
        headPhoto.GetComponent<MeshRenderer>().material.mainTexture = t;
        byte[] byt = t.EncodeToJPG();
        string headSign = Time.time.ToString();
        // Each capture overwrites the same headPic.jpg.
        File.WriteAllBytes(Application.persistentDataPath + "/headPic.jpg", byt);
        // Compression comes after the JPG encode, so the file holds the uncompressed pixels.
        t.Compress(true);
        Bottom_TakePhoto.SetActive(false);
        SendPhoto.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {

    }

}
