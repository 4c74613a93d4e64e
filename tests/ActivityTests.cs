/*
 * Drives the game scene by scene through Game.Run command lines and checks both what the screen
 * shows and which frames the local GameServer heard. Activity starts the server on port 6688 with
 * its log going into a StringWriter, opens JoinStart, waits out the intro and by default joins by
 * scanning 127.0.0.1. Tests then read that log through Hears, HearsId and Count. Frames from the
 * server side come from Run lines that start with send or drop, which reach GameServer.Command.
 * Panels are checked by a localScale.x of 1 or 0, by activeInHierarchy, or by
 * CanvasGroup.blocksRaycasts.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Xunit;

public class ActivityTests
{
    // The big-screen server stand-in on 127.0.0.1:6688 and the game from JoinStart, in Main.
    sealed class Activity : IDisposable
    {
        /// <summary>
        /// Gets every line the server prints. GameServer.Print locks this same writer while
        /// writing, and Heard takes the same lock, so a read never sees a half-written line.
        /// </summary>
        readonly StringWriter heard = new StringWriter();
        public readonly GameServer Server;
        public readonly Game G;

        public Activity(bool join = true)
        {
            Server = new GameServer(6688, heard);
            // The previous test's listener may still hold port 6688, so Start is retried every 100
            // ms. On attempt i = 50 the filter is false, so the 51st SocketException escapes and
            // fails the test.
            for (int i = 0; ; i++)
                try { Server.Start(); break; }
                catch (SocketException) when (i < 50) { Thread.Sleep(100); }
            G = new Game("JoinStart");
            // The Run lines "send ACTION [REQUEST]" and "drop" depend on this link to the server's
            // Command parser.
            G.Player.ServerCommand = Server.Command;
            // 2.2 seconds is the 1.7 plus 0.5 seconds after which JoinStart has switched to the
            // main panel, as JoinStartKeepsTheDeviceIdAndOpensMain checks.
            G.Run("wait 2.2");
            Thread.Sleep(200); // Main's panel subscribes on the thread pool
            // Pass false to start from the main panel without a connection, as the scan tests do.
            if (join) G.Run("click scan", "scan 127.0.0.1", "wait 0.5");
        }

        public string Heard { get { lock (heard) return heard.ToString(); } }

        // Runs frames until done holds, at most ms of real time.
        public bool Until(Func<bool> done, int ms = 2000)
        {
            // Frames advance in 0.03-second steps while real time passes, so server threads get
            // time to answer. done is evaluated once more after the loop, so a condition that
            // turns true on the last step still counts.
            for (Stopwatch w = Stopwatch.StartNew(); !done() && w.ElapsedMilliseconds < ms;) G.Run("wait 0.03");
            return done();
        }
        public bool Hears(string s, int ms = 2000) { return Until(() => Heard.Contains(s), ms); }
        /// <summary>
        /// Does not run frames; it only gives the server threads 200 ms to print. Splitting on s
        /// gives one more piece than there are matches, so "a KillShark b KillShark" gives 3 pieces
        /// and a count of 2.
        /// </summary>
        public int Count(string s) { Thread.Sleep(200); return Heard.Split(new[] { s }, StringSplitOptions.None).Length - 1; }
        public string Id { get { return PlayerPrefs.GetString("joindeviceId"); } }
        /// <summary>
        /// Describe prints each string item as a space plus the quoted text, so the device id is
        /// expected as the first payload string. For example, HearsId("Drawing SendChartlet", "
        /// \"Clownfish\" &lt;picture ") looks for the id followed by the fish name and a picture.
        /// </summary>
        public bool HearsId(string before, string after = "") { return Hears(before + " \"" + Id + "\"" + after); }
        public string Text(string path) { return G.Get<Text>(path).text; }
        /// <summary>
        /// Shown panels have scale 1 and hidden ones 0, and only x is read.
        /// </summary>
        public float Scale(string path) { return G.Find(path).transform.localScale.x; }
        public bool Active(string path) { return G.Find(path).activeInHierarchy; }
        public bool Blocks(string path) { return G.Get<CanvasGroup>(path).blocksRaycasts; }
        public void Run(params string[] commands) { G.Run(commands); }
        /// <summary>
        /// Tracking the page for 1.5 seconds lets the countdown finish and the upload happen, the
        /// same 0.3 + 1.2 seconds that TrackedPageIsUploadedAndSaved waits.
        /// </summary>
        public void Upload() { G.Run("click goAR", "wait 0.1", "track ImageTargetClownfish", "wait 1.5"); }

        public void Dispose() { G.Dispose(); Server.Stop(); }
    }

    [Fact]
    public void JoinStartKeepsTheDeviceIdAndOpensMain()
    {
        using (Game g = new Game("JoinStart"))
        {
            // The id must already exist on the first frame. The end of the test checks that
            // reopening JoinStart keeps it rather than making a new one.
            string id = PlayerPrefs.GetString("joindeviceId");
            Assert.NotEqual("", id);
            Assert.Contains("StatMainPanel(Clone)", g.Show());
            // At 1.7 seconds the scene is still JoinStart; 0.5 seconds later the main panel is up.
            g.Run("wait 1.7");
            Assert.Contains("scene JoinStart", g.Show());
            g.Run("wait 0.5");
            Assert.Contains("MainStartPanel(Clone)", g.Show());
            g.Run("scene JoinStart");
            Assert.Equal(id, PlayerPrefs.GetString("joindeviceId"));
        }
    }

    [Fact]
    public void ScanJoinsWithHeartbeatsAndDropBringsDisConnectPanel()
    {
        // No automatic join, so the scan panel and the QR decoder can be checked before the
        // address is read.
        using (Activity a = new Activity(false))
        {
            a.Run("click scan");
            Assert.True(a.G.Get<QRCodeDecodeController>("QRController").IsWorking);
            Assert.False(a.Active("ParticleCamera"));
            Assert.True(a.Blocks("MainScanPanel(Clone)"));
            // Taken before scanning, so any lastConnect later than this must come from traffic
            // after the join.
            DateTime joined = DateTime.Now;
            a.Run("scan 127.0.0.1", "wait 0.5");
            Assert.True(a.Hears("phone connected"));
            Assert.Equal(1, a.Scale("resultSucess"));
            Assert.True(a.Active("AR"));
            Assert.False(a.Active("scan"));
            a.Run("click resultSucess/close", "wait 0.3");
            Assert.Equal(0, a.Scale("resultSucess"));
            // The phone's own heartbeat carries "s" under Drawing. The 4.5-second limit leaves
            // room for the heartbeat interval.
            Assert.True(a.Hears("Drawing Heartbeat \"s\"", 4500));
            // The server answers each heartbeat, and lastConnect moving past the join time shows
            // the answer was received.
            Assert.True(a.Until(() => ClientManager.lastConnect > joined));
            // The server closes the socket, and the game must fall back to the scan button and
            // show DisConnectPanel.
            a.Run("drop");
            Assert.True(a.Until(() => a.Active("scan")));
            a.Run("wait 0.3");
            Assert.Equal(1, a.Scale("DisConnectPanel(Clone)/bg"));
            a.Run("click againConnect", "wait 0.3");
            Assert.Equal(0, a.Scale("DisConnectPanel(Clone)/bg"));
            Assert.True(a.Blocks("MainStartPanel(Clone)"));
        }
    }

    [Fact]
    public void FailedScanConnectsNothingAndItsButtonsWork()
    {
        using (Activity a = new Activity(false))
        {
            // "hello" is not an address, so the fail panel appears and the server gets no phone.
            a.Run("click scan", "scan hello", "wait 0.5");
            Assert.Equal(1, a.Scale("resultFaild"));
            Assert.Equal(0, a.Server.PhoneCount);
            a.Run("click resultFaild/close", "wait 0.3");
            Assert.Equal(0, a.Scale("resultFaild"));
            // Reconnect hides the fail panel but leaves the decoder working for another scan. Back
            // stops it and restores the particle camera.
            a.Run("click scan", "scan hello", "wait 0.5", "click resultFaild/Reconnect", "wait 0.3");
            Assert.Equal(0, a.Scale("resultFaild"));
            QRCodeDecodeController qr = a.G.Get<QRCodeDecodeController>("QRController");
            Assert.True(qr.IsWorking);
            a.Run("click MainScanPanel(Clone)/back", "wait 0.3");
            Assert.False(qr.IsWorking);
            Assert.True(a.Active("ParticleCamera"));
            Assert.False(a.Blocks("MainScanPanel(Clone)"));
            a.Run("click scan", "scan 127.0.0.2", "wait 0.5");
            Assert.Equal(1, a.Scale("resultFaild"));
            Assert.Equal(0, a.Scale("resultSucess"));
            Assert.False(a.Active("AR"));
            // A failed scan does not block a later good one from the same panel.
            a.Run("click resultFaild/Reconnect", "wait 0.3", "scan 127.0.0.1", "wait 0.5");
            Assert.True(a.Hears("phone connected"));
            Assert.Equal(1, a.Scale("resultSucess"));
        }
    }

    [Fact]
    public void MainsBackDisconnectsAndOpensModeSelect()
    {
        using (Activity a = new Activity())
        {
            // Leaving on purpose disconnects the phone but must not show DisConnectPanel, unlike a
            // drop from the server.
            a.Run("click MainStartPanel(Clone)/back", "wait 0.3");
            Assert.True(a.Hears("phone disconnected"));
            string screen = a.G.Show();
            Assert.Contains("scene StartSelectType", screen);
            Assert.DoesNotContain("DisConnectPanel", screen);
        }
    }

    [Fact]
    public void TankHoldsOneFishPerSavedNameAndATapTurnsIt()
    {
        // A private data folder with two saved names but a picture for Clownfish only. Turtle must
        // still get a fish.
        string dir = Path.Combine(Path.GetTempPath(), "aquarium-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "FishPic"));
        File.WriteAllText(Path.Combine(dir, "FishPic/fish.txt"), "[\"Clownfish\",\"Turtle\"]");
        File.WriteAllBytes(Path.Combine(dir, "FishPic/Clownfish.jpg"), new Texture2D(64, 32).EncodeToJPG());
        using (Game g = new Game("JoinStart", dir))
        {
            g.Run("wait 2.2");
            Assert.Equal(3, g.Find("FishTankCamera").transform.childCount);
            Assert.NotNull(g.Find("Turtle(Clone)").GetComponent<JoinFloclContrl>());
            // The 64-pixel width shows that the saved 64 by 32 JPG became Clownfish's body
            // texture.
            Assert.Equal(64, g.Get<SkinnedMeshRenderer>("Clownfish(Clone)/body").material.mainTexture.width);
            string screen = g.Show();
            Assert.Contains("otherVoice [playing fishDown]", screen);
            Assert.Contains("bubbles [particles playing]", screen);
            // Tapping a fish plays its Turn animation and the click sound.
            g.Run("tap Clownfish(Clone)");
            screen = g.Show();
            Assert.Contains("body [animator Turn]", screen);
            Assert.Contains("otherVoice [playing fishclick]", screen);
        }
    }

    [Fact]
    public void TrackedPageIsUploadedAndSaved()
    {
        using (Activity a = new Activity())
        {
            a.Run("click goAR", "wait 0.1", "track ImageTargetClownfish", "wait 0.3");
            Assert.True(a.Active("CountDown"));
            a.Run("wait 1.2");
            // The upload frame carries the device id, the page name and the picture. Success shows
            // the fish panel, and the picture and name list are written to the data folder.
            Assert.True(a.HearsId("Drawing SendChartlet", " \"Clownfish\" <picture "));
            Assert.Equal(1, a.Scale("SucessUpdataFish"));
            Assert.True(a.Active("GOInteraction"));
            Assert.True(File.Exists(Path.Combine(a.G.DataDir, "FishPic/Clownfish.jpg")));
            Assert.Equal("[\"Clownfish\"]", File.ReadAllText(Path.Combine(a.G.DataDir, "FishPic/fish.txt")));
            a.Run("click SucessUpdataFish/close", "lose ImageTargetClownfish", "track ImageTargetTurtle", "wait 0.3");
            Assert.True(a.Active("CountDown"));
            a.Run("wait 1.2");
            Assert.True(a.HearsId("Drawing SendChartlet", " \"Turtle\" <picture "));
            // A second page is added after the first, keeping the order of uploads. The tank then
            // holds both fish.
            Assert.Equal("[\"Clownfish\",\"Turtle\"]", File.ReadAllText(Path.Combine(a.G.DataDir, "FishPic/fish.txt")));
            a.Run("click SucessUpdataFish/close", "click back", "wait 0.5");
            Assert.NotNull(a.G.Find("Clownfish(Clone)"));
            Assert.NotNull(a.G.Find("Turtle(Clone)"));
        }
    }

    [Fact]
    public void LosingThePageInTheCountdownSendsNothing()
    {
        using (Activity a = new Activity())
        {
            // Losing the page 0.5 seconds into a 1.5-second countdown must cancel the upload. The
            // instrument turns red, and neither a frame nor a picture file is produced.
            a.Run("click goAR", "wait 0.1", "track ImageTargetClownfish", "wait 0.5", "lose ImageTargetClownfish", "wait 2");
            Assert.True(a.Active("Clownfish/instrument/red"));
            Assert.False(a.Active("Clownfish/instrument/green"));
            Assert.False(a.Active("CountDown"));
            Assert.False(a.Active("Clownfish/Model"));
            // Count waits 200 ms before counting, so a late frame would still be seen.
            Assert.Equal(0, a.Count("SendChartlet"));
            Assert.False(File.Exists(Path.Combine(a.G.DataDir, "FishPic/Clownfish.jpg")));
        }
    }

    [Fact]
    public void HeadPortraitIsCapturedUploadedAndReset()
    {
        using (Activity a = new Activity())
        {
            a.Upload();
            a.Run("click SucessUpdataFish/TakeHeadPhoto", "click photoBtn");
            // FileInfo reads its size lazily. Length is first used at the assertion, after the
            // photo was saved, and must equal the picture bytes in the frame.
            FileInfo file = new FileInfo(Path.Combine(a.G.DataDir, "headportrait.jpg"));
            RawImage head = a.G.Get<RawImage>("headportrait");
            Assert.True(head.enabled);
            Assert.Equal(500, head.texture.height);
            // "again" discards the shot: the preview hides and the shutter button returns without
            // the upload button.
            a.Run("click again");
            Assert.False(head.enabled);
            Assert.False(a.Active("Btn/uploading"));
            Assert.Equal(1, a.Scale("photoBtn"));
            a.Run("click photoBtn", "click uploading", "wait 0.3");
            Assert.True(a.HearsId("SendHeadPortrait", " \"headportrait\" <picture " + file.Length + " bytes>"));
            Assert.Equal(1, a.Scale("SucessUpdataHeadPhoto"));
            // The first back only discards the new shot. A second back leaves the panel and
            // returns input to ARStarPanel.
            a.Run("click SucessUpdataHeadPhoto/close", "wait 0.3", "click photoBtn", "click ARTakeHeadPanel(Clone)/Btn/back");
            Assert.False(head.enabled);
            Assert.Equal(1, a.Scale("photoBtn"));
            a.Run("click ARTakeHeadPanel(Clone)/Btn/back", "wait 0.3");
            Assert.True(a.Blocks("ARStarPanel(Clone)"));
        }
    }

    [Fact]
    public void TouchScreenModeShowsNoInteractionButtons()
    {
        using (Activity a = new Activity())
        {
            // In TouchScreen mode the success panels keep their confirm buttons but show no
            // Interaction button.
            a.Run("set GameRoot GameFacade.gameModle TouchScreen");
            a.Upload();
            Assert.Equal(1, a.Scale("SucessUpdataFish"));
            Assert.False(a.Active("SucessUpdataFish/Interaction"));
            Assert.False(a.Active("GOInteraction"));
            a.Run("click SucessUpdataFish/TakeHeadPhoto", "click photoBtn", "click uploading", "wait 0.3");
            Assert.True(a.Active("SucessUpdataHeadPhoto/comfirm"));
            Assert.False(a.Active("SucessUpdataHeadPhoto/Interaction"));
        }
    }

    [Fact]
    public void SharksRubbishAndLineCutsReachTheServer()
    {
        using (Activity a = new Activity())
        {
            a.Upload();
            a.Run("click SucessUpdataFish/Interaction", "click ARKillSharkPanel(Clone)/btn/headPhoto");
            // The head-photo button starts the camera device and back stops it again.
            Assert.True(CameraDevice.Instance.IsStarted);
            // "send SharkShow" makes the server push SharkShow frames to the phone.
            a.Run("click ARTakeHeadPanel(Clone)/Btn/back", "wait 0.3", "send SharkShow");
            Assert.False(CameraDevice.Instance.IsStarted);
            Assert.True(a.Until(() => GameFacade.Instances.sharkExist));
            a.Run("click killShark");
            Assert.True(a.Hears("Drawing KillShark \"kill\""));
            Assert.Equal("1", a.Text("sharkclick/count"));
            // The 0.6-second waits clear the half-second pause between clicks that
            // KillSendsNothingWithoutASharkOrTwiceInHalfASecond checks. The kill count is also
            // stored in PlayerPrefs as "shark".
            a.Run("wait 0.6", "click killShark");
            Assert.Equal("2", a.Text("sharkclick/count"));
            Assert.Equal("2", PlayerPrefs.GetString("shark"));
            a.Run("wait 0.6", "click rubbish");
            Assert.True(a.HearsId("Drawing ClickRubbish"));
            a.Run("wait 0.6", "click fishAni");
            Assert.True(a.HearsId("Drawing FishAni"));
            // A ClickRubbish frame from the server raises the rubbish counter shown on the phone.
            a.Run("send ClickRubbish");
            Assert.True(a.Until(() => a.Text("rubbishclik/count") == "1"));
            // FishDie opens the fishRemid reminder; after confirming it, input goes back to
            // ARStarPanel and GOInteraction is hidden.
            a.Run("send FishDie");
            Assert.True(a.Until(() => a.Active("ARKillSharkPanel(Clone)/fishRemid")));
            a.Run("wait 0.6");
            Assert.Equal(1, a.Scale("fishRemid/fishRemid"));
            a.Run("click comfirm", "wait 0.3");
            Assert.False(a.Active("ARKillSharkPanel(Clone)/fishRemid"));
            Assert.True(a.Blocks("ARStarPanel(Clone)"));
            Assert.False(a.Active("GOInteraction"));
        }
    }

    [Fact]
    public void KillSendsNothingWithoutASharkOrTwiceInHalfASecond()
    {
        using (Activity a = new Activity())
        {
            a.Upload();
            // With no shark, a kill shows the remind hint and sends nothing.
            a.Run("click SucessUpdataFish/Interaction", "click killShark", "wait 0.4");
            Assert.True(a.G.Get<CanvasGroup>("remind").alpha > 0.5f);
            a.Run("wait 1", "send SharkShow");
            Assert.True(a.Until(() => GameFacade.Instances.sharkExist));
            // Only the first of these four clicks sends. The rubbish and fish clicks fall in the
            // same half second and send nothing either.
            a.Run("click killShark", "click killShark", "click rubbish", "click fishAni");
            Assert.Equal(1, a.Count("KillShark"));
            Assert.Equal(0, a.Count("ClickRubbish") + a.Count("FishAni"));
            a.Run("send SharkDie");
            Assert.True(a.Until(() => !GameFacade.Instances.sharkExist));
            // After SharkDie, kill sends nothing and the counter stays at 1.
            a.Run("wait 0.6", "click killShark");
            Assert.Equal(1, a.Count("KillShark"));
            Assert.Equal("1", a.Text("sharkclick/count"));
        }
    }

    [Fact]
    public void RodCastsPullsTurnsAndShowsTheCatch()
    {
        using (Activity a = new Activity())
        {
            // Pointing the gyro along negative z casts: the rod's animator goes to "fang" and a
            // SendGroy frame with "fang" goes out under Fishing.
            a.Run("click goAR", "wait 0.1", "click fishing", "wait 0.1", "gyro 0 0 -1", "wait 0.3", "gyro 0 0 0");
            Assert.Equal("fang", a.G.Get<Animator>("FishingRod").State);
            Assert.True(a.HearsId("Fishing SendGroy", " \"fang\""));
            Assert.Equal("放杆", a.Text("remind/Text"));
            a.Run("tilt -1 0 0", "wait 0.15", "tilt 0 0 0");
            Assert.True(a.HearsId("SendGroy", " \"left\""));
            // Each "left" frame turns the rod 1.5 degrees. Euler angles wrap below zero, so 4
            // frames give 360 - 6 = 354, checked to 2 decimal places.
            Assert.Equal(360 - 1.5f * a.Count("\"left\""), a.G.Find("FishingRod").transform.localEulerAngles.y, 2);
            a.Run("tilt 1 0 0", "wait 0.15", "tilt 0 0 0");
            Assert.True(a.HearsId("SendGroy", " \"right\""));
            // Pointing the gyro along positive z reels in, which sets "la" and sends it.
            a.Run("gyro 0 0 1", "wait 0.3", "gyro 0 0 0");
            Assert.Equal("la", a.G.Get<Animator>("FishingRod").State);
            Assert.True(a.HearsId("SendGroy", " \"la\""));
            // The server pushes SendGroy under Fishing, and the catch panel scales up.
            a.Run("send SendGroy Fishing");
            Assert.True(a.Until(() => a.Scale("sucessFishing") > 0.3f));
            a.Run("drop");
            // After a drop and a rejoin, opening fishing again must not log a "same key" error,
            // the message .NET gives when a dictionary key is added twice.
            Assert.True(a.Until(() => a.G.Log.Contains("连接失败")));
            a.Run("wait 0.3", "click againConnect", "wait 0.1");
            Thread.Sleep(200); // Main's panel subscribes on the thread pool
            a.Run("click scan", "scan 127.0.0.1", "wait 0.5", "click goAR", "wait 0.1", "click fishing", "wait 0.1");
            Assert.DoesNotContain("same key", a.G.Log);
            a.Run("send SendGroy Fishing");
            Assert.True(a.Until(() => a.Scale("sucessFishing") > 0.3f));
        }
    }

    [Fact]
    public void RodTurnsOnlyWithTheLineOutAndAtMost40Degrees()
    {
        using (Activity a = new Activity())
        {
            // Before casting, a tilt sends no "right" frame and the rod stays at 0 degrees.
            a.Run("click goAR", "wait 0.1", "click fishing", "wait 0.1", "tilt 1 0 0", "wait 0.5", "tilt 0 0 0");
            Assert.Equal(0, a.Count("\"right\""));
            Transform rod = a.G.Find("FishingRod").transform;
            Assert.Equal(0, rod.localEulerAngles.y);
            // After casting, six seconds of tilt at speed 100 stop at 40 degrees. Reeling in turns
            // the rod back to 0.
            a.Run("gyro 0 0 -1", "wait 0.3", "gyro 0 0 0", "speed 100", "tilt 1 0 0", "wait 6", "tilt 0 0 0");
            Assert.Equal(40, rod.localEulerAngles.y, 2);
            a.Run("gyro 0 0 1", "wait 0.3", "gyro 0 0 0");
            Assert.Equal(0, rod.localEulerAngles.y, 2);
        }
    }
}
