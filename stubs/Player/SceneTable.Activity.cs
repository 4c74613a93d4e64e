// Activity mode's scenes (JoinStart, Main, AR, Fishing), the panels UIManager loads from
// Resources/UIPanelType.json and the drawn fish (JoinFish/<name>) of Main's tank.
using System;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static partial class SceneTable
{
    // The drawn fish of Main's tank (JoinFish/<name>), one page each in the AR scene.
    static readonly string[] JoinFishNames = { "Clownfish", "Turtle" };

    static GameObject Hidden(Builder b, string path, params Type[] components)
    {
        GameObject g = b.O(path, components);
        g.transform.localScale = Vector3.zero;
        return g;
    }

    static void Faded(Builder b, string path) { Hidden(b, path).AddComponent<CanvasGroup>().alpha = 0; }

    static void Panel<T>(string name, Action<Builder, string> parts) where T : BasePanel
    {
        Prefab("UIPanel/" + name, b => { b.O(name, typeof(CanvasGroup), typeof(T)); parts(b, name + "/"); });
    }

    static void Labels(Builder b, string p, params string[] pathsAndTexts)
    {
        for (int i = 0; i < pathsAndTexts.Length; i += 2) b.Text(p + pathsAndTexts[i], pathsAndTexts[i + 1]);
    }

    static void RegisterActivity()
    {
        Scene("JoinStart", b =>
        {
            UiScene(b, "Main Camera");
            b.O("StartInit", typeof(StartInit));
            b.O("GameRoot", typeof(GameRoot), typeof(GameFacade), typeof(SoundPlay), typeof(PaintingRequest)).GetComponent<GameFacade>().gameModle = GameModle.Angler;
            AudioSource bg = b.C<AudioSource>("GameRoot/bgSound");
            bg.clip = Resources.Load<AudioClip>("Sound/bg");
            bg.loop = true;
            b.Sound("GameRoot/clickSound", "click");
            b.C<AudioSource>("GameRoot/otherVoice").playOnAwake = false;   // SoundPlay plays it
            b.O("GameRoot/FishParticle", typeof(PlayParticle));
            b.O("GameRoot/FishParticle/bubbles", typeof(ParticleSystem));
            b.O("GameRoot/FishParticle/light", typeof(ParticleSystem));
        });

        Scene("Main", b =>
        {
            UiScene(b, "FishTankCamera");
            b.O("FishTankCamera/CamCenter").transform.localPosition = new Vector3(0, 0, 15);
            b.O("QRController", typeof(QRCodeDecodeController));
            b.O("ConnectServerForScan", typeof(ConnectServerForScan));
            b.O("MainInit", typeof(MainInit));
            b.O("ClickScreen", typeof(ClickScreen));
            b.O("InstantiateDrawingFish", typeof(InstantiateDrawingFish));
        });

        Scene("AR", b =>
        {
            UiScene(b, "ARCamera");
            b.O("ARInit", typeof(ARInit));
            b.O("ScreenCapture", typeof(ScreenCapture));
            foreach (string fish in JoinFishNames)
            {
                string t = "ImageTarget" + fish, p = t + "/" + fish + "/", i = p + "instrument/";
                SceneTable.Set(b.C<TrackableBehaviour>(t), "mTrackableName", fish);
                b.O(t, typeof(DefaultTrackableEventHandler));
                b.O(t + "/" + fish, typeof(JoinColorFruit_applepig));
                b.O(p + "Model/body", typeof(SkinnedMeshRenderer));
                b.Off(p + "Model");
                b.Off(i + "Plane", typeof(MeshRenderer));
                b.Off(i + "red");
                b.Off(i + "green");
                b.O(i + "Cube1", typeof(MeshRenderer));
                b.O(i + "Cube", typeof(MeshRenderer));
                b.C<Camera>(i + "Camera_A").targetTexture = new RenderTexture(512, 299, 24);
            }
        });

        Scene("Fishing", b =>
        {
            UiScene(b, "Main Camera");
            b.O("FishInit", typeof(FishInit));
            b.O("FishingRod", typeof(Animator));
            b.O("FishingRequest", typeof(FishingRequest));
        });

        Panel<StatMainPanel>("StatMainPanel", (b, p) => Labels(b, p, "title", "海洋馆活动"));

        Panel<MainStartPanel>("MainStartPanel", (b, p) =>
        {
            Labels(b, p, "scan/Text", "扫码加入", "AR/Text", "去上传", "back/Text", "返回");
            b.O(p + "AR").SetActive(false);
            Faded(b, p + "resultSucess");
            Faded(b, p + "resultFaild");
            Labels(b, p, "resultSucess/Text", "连接成功", "resultSucess/close/Text", "关闭", "resultSucess/goAR/Text", "去上传",
                "resultFaild/Text", "连接失败", "resultFaild/close/Text", "关闭", "resultFaild/Reconnect/Text", "重新连接");
        });

        Panel<MainScanPanel>("MainScanPanel", (b, p) => Labels(b, p, "tip", "扫描大屏幕上的二维码", "back/Text", "返回"));

        Panel<DisConnectPanel>("DisConnectPanel", (b, p) =>
        {
            Hidden(b, p + "bg");
            Labels(b, p, "bg/Text", "与大屏幕断开连接", "bg/againConnect/Text", "重新连接");
        });

        Panel<ARStarPanel>("ARStarPanel", (b, p) =>
        {
            b.Off(p + "CountDown");
            b.Off(p + "GOInteraction");
            Hidden(b, p + "SucessUpdataFish");
            Labels(b, p, "tip", "对准涂好的画", "CountDown/Text", "1", "fishing/Text", "钓鱼", "back/Text", "返回", "GOInteraction/Text", "去互动",
                "SucessUpdataFish/Text", "上传成功", "SucessUpdataFish/TakeHeadPhoto/Text", "拍头像", "SucessUpdataFish/Interaction/Text", "去互动",
                "SucessUpdataFish/close/Text", "关闭");
        });

        Panel<ARTakeHeadPanel>("ARTakeHeadPanel", (b, p) =>
        {
            b.C<RawImage>(p + "headportrait").enabled = false;
            b.Off(p + "SucessUpdataHeadPhoto/comfirm");
            Hidden(b, p + "SucessUpdataHeadPhoto");
            Labels(b, p, "Btn/photoBtn/Text", "拍照", "Btn/uploading/Text", "上传", "Btn/again/Text", "重拍", "Btn/back/Text", "返回",
                "SucessUpdataHeadPhoto/Text", "头像上传成功", "SucessUpdataHeadPhoto/close/Text", "关闭",
                "SucessUpdataHeadPhoto/Interaction/Text", "去互动", "SucessUpdataHeadPhoto/comfirm/Text", "确定");
        });

        Panel<ARKillSharkPanel>("ARKillSharkPanel", (b, p) =>
        {
            b.O(p + "remind", typeof(CanvasGroup)).GetComponent<CanvasGroup>().alpha = 0;
            b.Off(p + "fishRemid");
            Hidden(b, p + "fishRemid/fishRemid");
            Labels(b, p, "remind/Text", "鲨鱼还没有出现", "btn/killShark/Text", "杀鲨鱼", "btn/rubbish/Text", "捡垃圾", "btn/fishAni/Text", "剪渔线",
                "btn/headPhoto/Text", "拍头像", "btn/sharkclick/count", "", "btn/rubbishclik/count", "", "btn/back/Text", "返回",
                "fishRemid/fishRemid/Text", "你的鱼死了", "fishRemid/fishRemid/comfirm/Text", "确定");
        });

        Panel<FishingMainPanel>("FishingMainPanel", (b, p) =>
        {
            Labels(b, p, "grade/Text", "0", "lv/Text", "1", "remind/Text", "");
            Hidden(b, p + "sucessFishing");
            Hidden(b, p + "remind");
            Labels(b, p, "sucessFishing/Text", "钓到鱼了");
        });

        foreach (string fish in JoinFishNames)
        {
            string name = fish;
            Prefab("JoinFish/" + name, b =>
            {
                GameObject g = b.O(name, typeof(BoxCollider), typeof(JoinFloclContrl));
                g.tag = "fish";
                g.transform.position = new Vector3(0, 3, 15);
                b.O(name + "/body", typeof(Animator), typeof(SkinnedMeshRenderer));
            });
        }
    }
}
