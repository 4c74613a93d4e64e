/*
 * Shows the fish album. Every child of fishBtnParent is a button whose GameObject name is the fish
 * ID. Clicking one highlights it, shows its icon and replaces the displayed model with a fresh
 * instance of the matching prefab. The model is dressed with a saved photo if one exists, and the
 * title, description and voice are filled from the album data table in the chosen language. The
 * back button hides the album and removes the model.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using DG.Tweening;
using ExcelParser;
using System;

public class AlbumManager : MonoBehaviour {
    GameObject[] allFishes;
    public Transform fishBtnParent;
    public AudioSource clickAudio;
    public AudioSource m_AudioSource_Desc;
    public Text fishTitle;
    public Text fishDesc;

    public Image fishIcon;
    public Transform FishModelParent;
    public GameObject btn_Back;

    public Material ma;
    public Transform mAlbumRoot;
    public Transform mUICanvas;
    string filePath_Pic;
    private void Awake()
    {
        // The data tables are set up here, ahead of Start's button wiring, since GetFishData reads
        // AlbumListMgr.
        DataSetMgr.prePath = ExcelConfig.configDataOutPutPath;
        DataSetMgr.InitDataTab(() => { });
    }
    // Use this for initialization
    void Start () {
        EventTriggerListener.Get(btn_Back.gameObject).onClick = Click_Btn_Back;
        for (int i = 0; i < fishBtnParent.childCount; i++)
        {
            EventTriggerListener.Get(fishBtnParent.GetChild(i).gameObject).onClick = FishDetailInfo;
        }
    }
    void Click_Btn_Back(GameObject go)
    {
        // The album is hidden only after the punch tween completes, while the model below is
        // destroyed at once.
        go.transform.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 0.1f, 10, 1).OnComplete(() => {
            m_AudioSource_Desc.Stop();
            mAlbumRoot.localScale = Vector3.zero;
            mUICanvas.gameObject.SetActive(true);
        });
        for (int i = FishModelParent.childCount-1; i >= 0; i--)
        {
            Destroy(FishModelParent.GetChild(i).gameObject);
            Resources.UnloadUnusedAssets();
        }
    }
    public void FishDetailInfo(GameObject go)
    {
        // Resetting every button's first child to scale one first means only the clicked fish
        // stays enlarged at 1.2.
        for (int i = 0; i < fishBtnParent.childCount; i++)
        {
            fishBtnParent.GetChild(i).GetChild(0).localScale = Vector3.one;
        }
        go.transform.GetChild(0).DOScale(Vector3.one*1.2f, 0.1f).SetEase(Ease.OutBounce);
        fishIcon.sprite = InsSprite(go.name);
        for (int i = FishModelParent.childCount-1; i >=0; i--)
        {
            Destroy(FishModelParent.GetChild(i).gameObject);
            Resources.UnloadUnusedAssets();
        }
        TargetLostInstantiate(go.name);
    }
    Sprite InsSprite(string name)
    {
        Sprite s = Resources.Load("FishIcon/" + name, typeof(Sprite)) as Sprite;
        if (s != null)
        {
           return s;
        }
        else
        {
            return null;
        }
    }
    public void TargetLostInstantiate(string name)
    {
        // The prefab path uses the trimmed name, while the photo path below uses it untrimmed.
        GameObject prefab = Resources.Load("AlbumPrefabs/" + name.Trim()) as GameObject;
        GameObject model = Instantiate(prefab);
        model.transform.parent = FishModelParent;
        model.transform.localPosition = new Vector3(0, 0, 0);
        model.transform.localRotation = prefab.transform.localRotation;
        model.name = prefab.name;
        model.transform.localScale = Vector3.one;
        filePath_Pic = Application.persistentDataPath + "/FishAblum/" + name + ".jpg";
        if (File.Exists(filePath_Pic))
        {
            // A material copy per model keeps the shared ma asset unchanged.
            Material mat = Instantiate(ma);
            // LoadImage resizes the texture to the JPG's own size, so 512x299 is only a starting
            // size.
            Texture2D picture = new Texture2D(512, 299);
            picture.LoadImage(File.ReadAllBytes(filePath_Pic));
            mat.mainTexture = picture;
            // The photo goes onto the first SkinnedMeshRenderer in the model's hierarchy.
            model.GetComponentInChildren<SkinnedMeshRenderer>().material =mat;
        }
        if (model.GetComponent<GestureControl>()==null)
        {
            model.AddComponent<GestureControl>();
        }
        GetFishData(name);
    }

    // Update is called once per frame
    void Update () {
       
    }
    void GetFishData(string fishName)
    {
        // Linear search by ID. The first match wins, and no match leaves the texts and audio as
        // they were.
        foreach (var item in DataMgrBase<AlbumListMgr>.instance.idDataDic.Values)
        {
            if (item.ID == fishName)
            {
                print(PlayerPrefs.GetString("_Luanguage"));
                // Any value other than EN, including an unset key, falls back to the Chinese
                // texts.
                if (PlayerPrefs.GetString("_Luanguage")=="EN")
                {
                    fishTitle.text = item.Name_En;
                    fishDesc.text = item.Desc_En;
                    GetAudioClip("EN", item.Voice_En);
                }
                else
                {
                    fishTitle.text = item.Name_CH;
                    fishDesc.text = item.Desc_Ch;
                    GetAudioClip("CH", item.Voice_CH);
                }
                return;
            }
        }
    }
    void GetAudioClip(string folder,string name)
    {
        // Clips come from Resources under Voice/EN or Voice/CH.
        m_AudioSource_Desc.clip = Resources.Load<AudioClip>("Voice/"+folder+"/" + name);
        m_AudioSource_Desc.Play();
    }
}
