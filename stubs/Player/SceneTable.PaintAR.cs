// Paint mode's camera scenes: the AR colouring book (ARPictureBooks), the AR aquarium (AROcean),
// the head photo (PhotoScence) and the loading screen (Loading).
using UnityEngine;
using UnityEngine.UI;
using Vuforia;

public static partial class SceneTable
{
    static void RegisterPaintAR()
    {
        Scene("ARPictureBooks", b =>
        {
            UiScene(b, "ARCamera");
            b.Text("Canvas/timeCount", "");
            b.O("Canvas/ARSceneManager", typeof(ARSceneManager));
            b.O("Canvas/MainPanel/Btn_Head");
            b.Button("Canvas/MainPanel/ARback", b.C<ARback>("Canvas/MainPanel/ARback"), "Back");
            b.Off("Canvas/HeadSetingPanel");
            b.O("Canvas/HeadSetingPanel/Btn_Back");
            b.O("Canvas/HeadSetingPanel/headPhoto", typeof(MeshRenderer));
            b.O("Canvas/HeadSetingPanel/Bottom_TakePhoto/Btn_TakePhoto");
            b.Off("Canvas/HeadSetingPanel/SendPhoto");
            b.O("Canvas/HeadSetingPanel/SendPhoto/Btn_Rest");
            b.O("Canvas/HeadSetingPanel/SendPhoto/Btn_Send");
            b.Off("Canvas/ConnectFailPanel");
            b.O("Canvas/ConnectFailPanel/Btn_ReConnect");
            b.O("Canvas/ConnectFailPanel/Btn_Close");
            // One page per album fish: its image target is ImageTarget_ and the fish's name.
            foreach (string fish in AlbumFishes)
            {
                string t = "ImageTarget_" + fish, p = t + "/" + fish;
                b.O(t, typeof(TrackableBehaviour), typeof(DefaultTrackableEventHandler));
                ColorFruit_applepig c = b.C<ColorFruit_applepig>(p);
                c.cube01 = b.O(t + "/cube01", typeof(MeshRenderer), typeof(is_render));
                c.cube02 = b.O(t + "/cube02", typeof(MeshRenderer), typeof(is_render));
                c.plane = b.Off(p + "/plane", typeof(MeshRenderer));
                c.plane_red = b.O(p + "/red", typeof(MeshRenderer));
                c.plane_green = b.O(p + "/green", typeof(MeshRenderer));
                c.modelObj = b.O(p + "/Model");
                b.O(p + "/Model/body", typeof(SkinnedMeshRenderer));
                c.cameras = b.O(p + "/cameras");
                b.C<Camera>(p + "/cameras").targetTexture = new RenderTexture(512, 299, 24);
            }
        });

        Scene("AROcean", b =>
        {
            UiScene(b, "ARCamera");
            GameObject center = b.O("ARCamera/CamCenter");
            center.tag = "CamCenter";
            center.transform.localPosition = new Vector3(0, 0, 20);
            b.O("Run", typeof(Run));
            b.O("FishClick", typeof(FishClick));
            b.O("particle", typeof(ParticleSystem));
            b.Sound("sound/fishclick", "fishclick");
            b.Button("Canvas/ARback", b.C<ARback>("Canvas/ARback"), "Back");
        });

        Scene("PhotoScence", b =>
        {
            UiScene(b, "ARCamera");
            PhotoBtn s = b.C<PhotoBtn>("Canvas/PhotoBtn");
            s.MainUI = b.O("Canvas/BG");
            b.O("Canvas/BG/Seting/SetMain/close");
            s.headPhoto = b.C<RawImage>("Canvas/BG/Seting/SetMain/headPhoto");
            s.PhotoPlane = b.Off("Canvas/PhotoPlane");
            b.Button("Canvas/PhotoPlane/Btn_Photo", s, "Takephoto");
            b.Button("Canvas/PhotoPlane/Btn_Switch", s, "Rollback");
            s.currentPhoto = b.Off("Canvas/PhotoPlane/currentPhoto", typeof(RawImage)).GetComponent<RawImage>();
            s.btn_ok = b.O("Canvas/PhotoPlane/currentPhoto/btn_ok");
            s.btn_canel = b.O("Canvas/PhotoPlane/currentPhoto/btn_canel");
        });

        Scene("Loading", b =>
        {
            b.O("Main Camera", typeof(Camera)).tag = "MainCamera";
            Image bar = b.C<Image>("Canvas/Bar/sl");
            bar.type = Image.Type.Filled;
            bar.fillAmount = 0;
            b.C<AsyncLoad>("Canvas").sl = bar;
        });
    }
}
