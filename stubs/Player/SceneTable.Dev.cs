// The developers' scenes: voice recording (VoiceTest), the JSON, request and scan tests with their own
// game root (DevTest), DOTween's examples (DOTweenExamples) and the small behaviours (Behaviours).
using UnityEngine;
using UnityEngine.UI;
using Lean;

public static partial class SceneTable
{
    static void RegisterDev()
    {
        Scene("VoiceTest", b =>
        {
            b.O("Canvas", typeof(Canvas), typeof(CanvasScaler));
            foreach (string n in new[] { "play", "start", "send" }) b.O("Canvas/" + n, typeof(Image));
            b.O("TestAudio1", typeof(TestAudio1));
        });

        Scene("DevTest", b =>
        {
            b.O("GameRoot", typeof(GameFacade), typeof(TestRequest));
            b.O("QRController", typeof(QRCodeDecodeController));
            b.O("JoinQRDecodeTest", typeof(JoinQRDecodeTest));
            b.O("TestJson", typeof(TestJson));
        });

        Scene("DOTweenExamples", b =>
        {
            b.O("Main Camera", typeof(Camera)).tag = "MainCamera";
            b.C<CustomPluginExampleBrain>("CustomPlugin").txtCustomRange = b.C<Text>("Canvas/txtCustomRange");
            b.O("FollowTarget").transform.position = new Vector3(4, 2, 0);
            b.C<Follow>("Follower").target = b.O("FollowTarget").transform;
            b.C<Paths>("Paths").target = b.O("PathCube", typeof(MeshRenderer)).transform;
            b.C<Sequences>("Sequences").cube = b.O("Cube", typeof(MeshRenderer)).transform;
        });

        Scene("Behaviours", b =>
        {
            b.O("Main Camera", typeof(Camera), typeof(LeanTouch)).tag = "MainCamera";
            b.O("Main Camera").transform.position = new Vector3(0, 0, -10);
            b.O("DragCube", typeof(BoxCollider), typeof(DragTarget));
            b.O("AlbumModel", typeof(GestureControl));
            b.O("AlbumModel/Fish", typeof(MeshRenderer));
            b.O("ModelRoot/Model", typeof(MoveRocationScale), typeof(MeshRenderer));
            b.O("HaemalStrand", typeof(HaemalStrand)).transform.position = new Vector3(3, 0, 5);
            b.C<DelayTime>("DelayTime").p1 = b.C<ParticleSystem>("DelayTime");
            GifPlayerAnimator gif = b.C<GifPlayerAnimator>("Canvas/Gif");
            b.C<RawImage>("Canvas/Gif");
            gif.framesPerSecond = 10;
            gif.sprites = new Texture[4];
            for (int i = 0; i < 4; i++) gif.sprites[i] = Resources.Load<Texture2D>("Gif/frame" + i);
            b.Sound("EffectSound", "fishDown");
            b.O("DropFish").transform.localPosition = new Vector3(0, 3, 0);
            b.C<fishMove>("DropFish").distance = -1;
        });
    }
}
