/*
 * Drives scenes through the Game helper's text commands and checks voice recording with WAV
 * export, a developer server round trip, tween examples, touch and mouse gestures, and small timed
 * behaviours. Each test opens a fresh Game in a using block, so Dispose resets the engine and
 * deletes the data folder before the next test. Waits count game seconds on the helper's sped-up
 * clock. Positions, angles and scales go through the Near helpers with a tolerance, since tweens
 * and frame steps land only close to their targets.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BehaviourTests
{
    /// <summary>
    /// Passes when got lies within tol of want on either side; for example, want 15 with tol 0.3
    /// accepts 14.7 to 15.3.
    /// </summary>
    static void Near(float want, float got, float tol = 0.02f) { Assert.InRange(got, want - tol, want + tol); }
    /// <summary>
    /// Compares by the length of the difference vector, so the error may be spread over all three
    /// axes; the message prints both vectors on failure.
    /// </summary>
    static void Near(Vector3 want, Vector3 got, float tol = 0.02f) { Assert.True((want - got).magnitude <= tol, want + " != " + got); }
    static Vector3 Pos(Game g, string path) { return g.Find(path).transform.position; }

    [Fact]
    public void VoiceRecordsWhilePressedPlaysAndSendsWav()
    {
        using (Game g = new Game("VoiceTest"))
        {
            TestAudio1 a = g.Get<TestAudio1>("TestAudio1");
            // Releasing and sending before any press must not stop a recording, and the clip list
            // stays null.
            Assert.DoesNotContain("StopRecord", g.Run("exit play", "click send"));
            Assert.Null(a.clips);
            // Holding the button for 1.5 s is what the WAV length check further down is sized
            // from.
            Assert.Contains("StartRecord", g.Run("down play", "wait 1.5"));
            Assert.True(Microphone.IsRecording(null));
            Assert.Contains("StopRecord", g.Run("exit play"));
            Assert.False(Microphone.IsRecording(null));
            Assert.Contains("audio [playing Microphone]", g.Run("click start", "show"));
            Assert.DoesNotContain("[exception]", g.Run("click send"));
            // Standard WAV header offsets: the tag at 0, the sample rate at 24 and the bits per
            // sample at 34.
            byte[] wav = File.ReadAllBytes(Path.Combine(g.DataDir, "record.wav"));
            Assert.Equal("RIFF", Encoding.ASCII.GetString(wav, 0, 4));
            Assert.Equal(8000, BitConverter.ToInt32(wav, 24));
            Assert.Equal(16, BitConverter.ToInt16(wav, 34));
            // 1.5 s at 8000 Hz gives 12000 samples of 2 bytes after the 44-byte header; the upper
            // bound allows 600 extra samples.
            Assert.InRange(wav.Length, 44 + 12000 * 2, 44 + 12600 * 2);
            // A second, shorter press and send; the next line asserts that the saved file keeps
            // its earlier length.
            g.Run("down play", "wait 0.5", "exit play", "click send");
            Assert.Equal(wav.Length, new FileInfo(Path.Combine(g.DataDir, "record.wav")).Length);
        }
    }

    [Fact]
    public void WithoutMicrophoneVoiceSaysSoAndRecordsNothing()
    {
        using (Game g = new Game("VoiceTest"))
        {
            // Set before the scene is reloaded, so the scene's start sees no device.
            Microphone.Present = false;
            Assert.Contains("no mic device", g.Run("scene VoiceTest"));
            string log = g.Run("down play", "wait 1.5", "exit play", "click send");
            Assert.Contains("No Record Device!", log);
            Assert.DoesNotContain("StartRecord", log);
            Assert.Null(g.Get<TestAudio1>("TestAudio1").clips);
        }
    }

    [Fact]
    public void DevScriptsPrintJsonAndSendTestRequestToWhateverIsScanned()
    {
        // The server writes its log into this writer, which the assertions read as text.
        var server = new StringWriter();
        GameServer s = new GameServer(6688, server);
        s.Start();
        try
        {
            using (Game g = new Game("DevTest"))
            {
                g.Run("wait 0.5");
                // Carriage returns are stripped so the expected newline-separated numbers match on
                // any line-ending convention.
                Assert.Contains("3\n5\n2\n4\n", g.Log.Replace("\r", ""));
                g.Run("scan localhost", "wait 0.5", "key A");
                // The request is sent on real time, so this polls the server log up to 40 times 50
                // ms, about two seconds, before asserting.
                for (int i = 0; i < 40 && !server.ToString().Contains("Test Test"); i++) System.Threading.Thread.Sleep(50);
                Assert.Contains("phone connected", server.ToString());
                Assert.Contains("[game] Test Test <4 bytes 01 00 00 00>", server.ToString());
                g.Run("quit");
            }
        }
        finally { s.Stop(); }
    }

    [Fact]
    public void CustomPluginRangeRisesWithDefaultEaseToItsEnd()
    {
        using (Game g = new Game("DOTweenExamples"))
        {
            Text t = g.Get<Text>("txtCustomRange");
            // Each value is one line of the text: the first starts at 0 and the second at 10.
            Assert.Equal("0\n10", t.text);
            g.Run("wait 2");
            string[] v = t.text.Split('\n');
            // 15 and 77.5 are both three-quarters of the way along 0→20 and 10→100 (10 + 0.75 ×
            // 90), so both values follow the same eased progress.
            Near(15, float.Parse(v[0]), 0.3f);
            Near(77.5f, float.Parse(v[1]), 1.2f);
            g.Run("wait 2.1");
            // At 4.1 s both values sit exactly on their ends, 20 and 100.
            Assert.Equal("20\n100", t.text);
        }
    }

    [Fact]
    public void FollowReachesTargetInTwoSecondsAndFollowsItsMoves()
    {
        using (Game g = new Game("DOTweenExamples"))
        {
            g.Run("wait 1");
            // After 1 s the follower is still short of the target's x of 4; it arrives after about
            // 2 s.
            Assert.True(Pos(g, "Follower").x < 3.9f);
            g.Run("wait 1.05");
            Near(new Vector3(4, 2, 0), Pos(g, "Follower"));
            // Moves the target mid-run; the follower must head for the new place and reach it in
            // roughly another 2 s.
            g.Run("set FollowTarget RectTransform.position -2 0 1", "wait 1");
            Assert.True(Pos(g, "Follower").x > -1.9f);
            g.Run("wait 1.1");
            Near(new Vector3(-2, 0, 1), Pos(g, "Follower"));
        }
    }

    [Fact]
    public void PathsLoopsTheClosedPathFacingAhead()
    {
        using (Game g = new Game("DOTweenExamples"))
        {
            Transform cube = g.Find("PathCube").transform;
            Vector3 start = cube.position;
            g.Run("wait 1");
            Vector3 a = cube.position;
            Assert.True((a - start).magnitude > 1);
            g.Run("wait 0.1");
            // A dot product above 0.95 means the cube's forward axis points within a few degrees
            // of its latest movement direction.
            Assert.True(Vector3.Dot(cube.forward, (cube.position - a).normalized) > 0.95f);
            g.Run("wait 2.9");
            // At 4 s total the cube is back at its start, and at 5 s it is back at the 1 s point,
            // so the path loops with a 4 s period.
            Near(start, cube.position, 0.05f);
            g.Run("wait 1");
            Near(a, cube.position, 0.05f);
        }
    }

    [Fact]
    public void SequencesMovesTurnsColoursAndPlaysBackAndForth()
    {
        using (Game g = new Game("DOTweenExamples"))
        {
            Transform cube = g.Find("Cube").transform;
            Material m = cube.GetComponent<Renderer>().material;
            g.Run("wait 3");
            Near(3, cube.position.x, 0.2f);
            // Euler angles are read back in 0 to 360, so 45 means a quarter turn to the right of
            // start.
            Near(45, cube.eulerAngles.y, 1);
            Assert.Equal(Color.white, m.color);
            g.Run("wait 2");
            Near(6, cube.position.x);
            // A turn back to zero may read just above 0 or just below 360, so both ends are
            // accepted.
            Assert.True(cube.eulerAngles.y < 1 || cube.eulerAngles.y > 359, "turned back");
            // Red means blue near 0 and red near 1; at 9 s blue is back up while x has returned to
            // 0.
            Assert.True(m.color.b < 0.05f && m.color.r > 0.95f);
            g.Run("wait 4");
            Near(0, cube.position.x);
            Assert.True(m.color.b > 0.95f);
        }
    }

    [Fact]
    public void DragTargetFollowsMouseDrag()
    {
        using (Game g = new Game("Behaviours"))
        {
            g.Run("drag DragCube 100 50");
            // A drag of 100 by 50 pixels lands at about 0.601, 0.301, close to the same world step
            // per pixel on both axes.
            Near(new Vector3(0.601f, 0.301f, 0), Pos(g, "DragCube"), 0.01f);
        }
    }

    [Fact]
    public void GestureControlScalesWithinLimitsAndOneFingerTurnsModel()
    {
        using (Game g = new Game("Behaviours"))
        {
            Transform t = g.Find("AlbumModel").transform;
            g.Run("pinch 100");
            // A pinch of 100 scales the model to 1.5; the 400 pinch that follows stops at 2.2 and
            // three pinches of -150 stop at 0.5, the limits of the range.
            Near(1.5f, t.localScale.x);
            g.Run("pinch 400");
            Near(2.2f, t.localScale.x);
            g.Run("pinch -150", "pinch -150", "pinch -150");
            Near(0.5f, t.localScale.x);
            g.Run("touch 90 0");
            // A one-finger drag of 90 pixels turns the child fish to a yaw of 270.
            Near(270, g.Find("AlbumModel/Fish").transform.eulerAngles.y, 0.5f);
        }
    }

    [Fact]
    public void MoveRocationScaleTurnsScalesAboveFloorAndTwoFingersMoveParent()
    {
        using (Game g = new Game("Behaviours"))
        {
            Transform t = g.Find("ModelRoot/Model").transform;
            g.Run("touch 100 0");
            Near(280, t.eulerAngles.y, 0.5f);
            g.Run("touch 0 100");
            Near(1.5f, t.localScale.x);
            g.Run("touch 0 -330");
            // After the scale rose to 1.5, a drag of -330 stops at 0.4, the floor named in the
            // test.
            Near(0.4f, t.localScale.x);
            var frames = new List<Action>();
            for (int i = 0; i <= 4; i++)
            {
                // Five frames per finger: Began, three Moved frames of 30 pixels each, then Ended.
                TouchPhase p = i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved;
                // Math.Min keeps the Ended frame at the last Moved x: 500, 530, 560, 590, 590.
                float x = 500 + 30 * Math.Min(i, 3);
                Vector2 d = p == TouchPhase.Moved ? new Vector2(30, 0) : Vector2.zero;
                // Both fingers share x and delta and stay 200 pixels apart in y, so the pair moves
                // without pinching.
                frames.Add(() => Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(x, 900), deltaPosition = d, phase = p },
                    new Touch { fingerId = 1, position = new Vector2(x, 1100), deltaPosition = d, phase = p }));
            }
            Input.QueueFrames(frames.ToArray());
            g.Run("wait 0.3");
            // The two-finger drag moves the parent to x about 0.541 while the model keeps its 0.4
            // scale.
            Near(new Vector3(0.541f, 0, 0), t.parent.position, 0.01f);
            Near(0.4f, t.localScale.x);
        }
    }

    [Fact]
    public void SmallBehavioursFaceCameraPlayEveryEightSecondsAnimateAndDrop()
    {
        using (Game g = new Game("Behaviours"))
        {
            Transform h = g.Find("HaemalStrand").transform;
            Near(new Vector3(-3, 0, -15).normalized, h.forward, 0.001f);
            g.Run("set HaemalStrand RectTransform.position 0 5 -5", "wait 0.1");
            // After the move, forward changes within 0.1 s, so the facing is updated while the
            // game runs and not only at start.
            Near(new Vector3(0, -1, -1).normalized, h.forward, 0.001f);

            Assert.Contains("EffectSound [playing fishDown]", g.Show());
            g.Run("wait 1.1");
            Near(-1, g.Find("DropFish").transform.localPosition.y, 0.001f);

            RawImage gif = g.Get<RawImage>("Gif");
            var seen = new List<string>();
            // Records the texture name only when it changes, giving the order of frames seen over
            // 0.8 s.
            for (int i = 0; i < 8; i++) { g.Run("wait 0.1"); if (seen.Count == 0 || seen[seen.Count - 1] != gif.texture.name) seen.Add(gif.texture.name); }
            // Substring(5) strips the five-letter frame prefix; each next frame must be the
            // previous number plus one, wrapping after 3 to 0.
            for (int i = 1; i < seen.Count; i++) Assert.Equal("frame" + (int.Parse(seen[i - 1].Substring(5)) + 1) % 4, seen[i]);
            // At least seven changes in eight samples means about one new frame per 0.1 s.
            Assert.True(seen.Count >= 7);

            ParticleSystem p = g.Get<ParticleSystem>("DelayTime");
            // Game time so far is 0.1 + 1.1 + 0.8 + 5.7 = 7.7 s, before the first play; 0.4 s
            // later, at 8.1 s, it has played once.
            g.Run("wait 5.7");
            Assert.Equal(0, p.PlayCount);
            g.Run("wait 0.4");
            Assert.Equal(1, p.PlayCount);
            g.Run("wait 8");
            // At 16.1 s the count is 2, one play for each 8 s.
            Assert.Equal(2, p.PlayCount);
        }
    }

    [Fact]
    public void PlayParticlePlaysBothParticlesWhenADrawnFishDrops()
    {
        string dir = Path.Combine(Path.GetTempPath(), "aquarium-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "FishPic"));
        // The picture folder lists one fish name as a JSON array.
        File.WriteAllText(Path.Combine(dir, "FishPic", "fish.txt"), "[\"Clownfish\"]");
        using (Game g = new Game("JoinStart", dir))
        {
            // Before any waiting no particle under FishParticle plays; both play after 2.5 s.
            Assert.DoesNotContain("particles playing", g.Show("FishParticle"));
            string screen = g.Run("wait 2.5", "show FishParticle");
            Assert.Contains("bubbles [particles playing]", screen);
            Assert.Contains("light [particles playing]", screen);
        }
    }
}
