// Paint mode's menu (Menu): its buttons, language, help pages, quit dialogs, album (and Test's listing
// of the album table), the aquarium with its bubbles, quiz, feeding and shark, the rest reminder; the
// album's fish models, which are the aquarium's fish too, and the bubble.
using System;
using I2.Loc;
using Lean;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The album's fish (AlbumList.txt's, each with its AlbumPrefabs/<name>), one colouring page each in ARPictureBooks.
    static readonly string[] AlbumFishes = { "Clownfish", "Turtle", "Octopus", "Seahorse" };

    static void RegisterMenu()
    {
        Func<string, Sprite> sp = p => Resources.Load<Sprite>(p);
        Func<int, string, Sprite[]> sps = (n, p) => { Sprite[] s = new Sprite[n]; for (int i = 0; i < n; i++) s[i] = sp(p + i); return s; };
        Action<Builder, string> zero = (b, path) => b.O(path).transform.localScale = Vector3.zero;

        Scene("Menu", b =>
        {
            b.O("Main Camera", typeof(Camera)).tag = "MainCamera";
            GameObject center = b.O("Main Camera/CamCenter");
            center.tag = "CamCenter";
            center.transform.localPosition = new Vector3(0, 0, 20);
            b.O("LeanTouch", typeof(LeanTouch));
            b.C<ChangeLanguae>("Language")._setLanguage = b.C<SetLanguage>("Language");

            const string c = "Canvas1/";
            btnShiJian m = b.C<btnShiJian>("Canvas1");
            b.C<Canvas>("Canvas1");
            foreach (string n in new[] { "btn/AR", "btn/BtnAlbum", "BtnOpenClose", "BtnBack", "BtnExit", "btnBadShark" }) b.C<Image>(c + n);
            b.C<Image>(c + "BtnLanguage/mark");
            foreach (string n in new[] { "Remind", "Remind/bgRight", "Remind/bgWrong", "Remind/bgConnect" }) zero(b, c + n);
            ChangeImage help = b.C<ChangeImage>(c + "HelpPanel");
            help.gameObject.SetActive(false);
            b.C<Image>(c + "HelpPanel/BtnHelpClose");
            help.image = new GameObject[3];
            help.cercle = new Image[3];
            help.sp = new[] { sp("Help/dotOn"), sp("Help/dotOff") };
            for (int i = 0; i < 3; i++)
            {
                help.image[i] = b.O(c + "HelpPanel/page" + (i + 1), typeof(Image));
                ((RectTransform)help.image[i].transform).anchoredPosition = new Vector2(i == 0 ? 0 : 2000, 0);
                help.cercle[i] = b.C<Image>(c + "HelpPanel/dots/dot" + (i + 1));
                help.cercle[i].sprite = help.sp[i == 0 ? 0 : 1];
            }
            m.mQuitPanel = b.O(c + "QuitPanel", typeof(ExitGamePanel));
            b.Button(c + "BtnExitClean", b.O(c + "CleanPanel", typeof(ExitAndCleanGamePanel)).GetComponent<ExitAndCleanGamePanel>(), "OpenQuitGamePanel");
            foreach (string p in new[] { c + "QuitPanel", c + "CleanPanel" })
            {
                MonoBehaviour panel = b.O(p).GetComponent<MonoBehaviour>();
                zero(b, p);
                Set(panel, "QuitTip", b.C<Text>(p + "/BG/QuitTip"));
                Set(panel, "QuitSure", b.C<Text>(p + "/BG/OK/QuitSure"));
                Set(panel, "QuitCancel", b.C<Text>(p + "/BG/Canecl/QuitCancel"));
            }

            const string a = "AlbumCanvas/Album/";
            AlbumManager am = b.C<AlbumManager>("AlbumCanvas/Album");
            b.C<Canvas>("AlbumCanvas");
            zero(b, "AlbumCanvas/Album");
            m.mAlbumRoot = am.mAlbumRoot = am.transform;
            m.mUICanvas = am.mUICanvas = m.transform;
            m.m_AlbumContent = (RectTransform)b.O(a + "Scroll/Content").transform;
            am.fishBtnParent = m.m_AlbumContent;
            foreach (string f in AlbumFishes) b.C<Image>(a + "Scroll/Content/" + f + "/icon").sprite = sp("FishIcon/" + f);
            m.m_ImageTarget_xiaoChou = b.O(a + "Scroll/Content/Clownfish");
            foreach (string n in new[] { "fishTitle", "fishDesc", "fishIcon", "FishModelParent", "btn_Back", "clickAudio", "m_AudioSource_Desc" }) b.O(a + n);
            am.ma = new Material { name = "FishMaterial" };
            b.O("Test", typeof(Test));
            b.C<Text>("Canvas/Text");

            b.O("Ocean", typeof(Run), typeof(FishClick));
            b.O("Ocean/particle", typeof(ParticleSystem));
            b.Sound("sound/fishclick", "fishclick");
            b.Sound("sound/bubbleEffect", "bubble");
            InstancesBubble ib = b.C<InstancesBubble>("BubbleCanvas");
            b.C<Canvas>("BubbleCanvas");
            // A canvas in the camera's space at the aquarium's depth (20), so bubbles and fish meet.
            ib.transform.position = new Vector3(0, 0, 20);
            ib.transform.localScale = Vector3.one * (float)(2 * 20 * Math.Tan(Math.PI / 6) / 1920);
            b.O("BubbleCanvas/foodParent");
            ib.bubbles = Resources.Load<GameObject>("Bubble/Bubble");
            ib.Food = sps(5, "Food/food");

            const string q = "QuizCanvas/Quiz/";
            QuizzesPanel qz = b.C<QuizzesPanel>("QuizCanvas/Quiz");
            b.C<QuizeLoad>("QuizCanvas/Quiz");
            foreach (string n in new[] { "quizzesPanel", "right", "wrong" }) zero(b, q + n);
            foreach (string n in new[] { "firstElement", "suanFa", "twoElement", "btn_back" }) b.O(q + "quizzesPanel/" + n);
            foreach (string x in new[] { "A", "B", "C" })
            {
                b.C<Toggle>(q + "quizzesPanel/Choice" + x).isOn = false;
                b.C<Text>(q + "quizzesPanel/Choice" + x + "/" + x);
            }
            b.C<Image>(q + "right/giftPic");
            qz.gifts = sps(5, "Gift/gift");
            foreach (string n in new[] { "wrongAudio", "rightAudio", "rightAudio_en", "clickAudio" }) b.Sound(q + "audio/" + n, n.Replace("Audio", ""));

            GameObject shark = b.Off("BadShark", typeof(BoxCollider), typeof(Animator), typeof(SharkMove), typeof(SharkControl));
            shark.tag = "shark";
            shark.transform.position = new Vector3(0, -4, 26);
            shark.GetComponent<BoxCollider>().size = new Vector3(3, 2, 3);
            b.O("BadShark/eat fish/greenFireExplosion", typeof(ParticleSystem));
            shark.GetComponent<SharkControl>().particle = b.O("BadShark/particle", typeof(ParticleSystem));
            b.C<Image>("BadShark/Canvas/m_bood").type = Image.Type.Filled;

        });

        for (int i = 0; i < AlbumFishes.Length; i++)
        {
            string f = AlbumFishes[i];
            Vector3 at = new Vector3(-3 + 2 * i, 3 - 2 * i, 20);
            Prefab("AlbumPrefabs/" + f, b =>
            {
                GameObject g = b.O(f, typeof(BoxCollider));
                g.GetComponent<BoxCollider>().size = new Vector3(2, 1, 1);
                g.transform.position = at;
                b.O(f + "/body", typeof(SkinnedMeshRenderer), typeof(Animator));
                b.C<Image>(f + "/Canvas/energy").type = Image.Type.Filled;
            });
        }

        Prefab("Bubble/Bubble", b =>
        {
            ((RectTransform)b.O("Bubble", typeof(QiPaoMove)).transform).sizeDelta = new Vector2(150, 150);
            b.C<Image>("Bubble").sprite = sp("Bubble/bubble");
            b.Button("Bubble", b.C<BubbleMove>("Bubble"), "CreateQues");
            BoxCollider box = b.C<BoxCollider>("Bubble");
            box.size = new Vector3(150, 150, 1);
            box.enabled = false;
        });
    }
}
