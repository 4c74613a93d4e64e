/*
 * Tests the AR colouring-book flow through the Game helper's commands: a tracked page counts down,
 * captures its picture, shows the model and saves the fish; losing the page cancels. Also covers
 * the head-photo panels, the coloured fish in the AR ocean and the Loading scene's progress bar.
 * Saved pictures are checked by opening the JPG files from the data folder and reading their pixel
 * size.
 */
using System;
using System.Drawing;
using System.IO;
using UnityEngine;
using Vuforia;
using Xunit;

public class PaintARTests
{
    static PaintARTests() { Environment.SetEnvironmentVariable("SERVICE_ADDRESS", "http://127.0.0.1:8765/"); }

    /// <summary>The colouring book, in a fresh app (the album in memory is empty).</summary>
    static Game Book()
    {
        // The fish dictionary is reached through its type rather than through a Game, so it is
        // cleared here to start each book test with an empty album in memory.
        FishDIC.Instances.fishdic.Clear();
        return new Game("ARPictureBooks");
    }

    static string Album(Game g, string file) { return Path.Combine(g.DataDir, "FishAblum", file); }

    /// <summary>
    /// Three seconds covers the countdown and capture, which the first test shows done by 2.8 s.
    /// </summary>
    static void Colour(Game g) { g.Run("track ImageTarget_Clownfish", "wait 3"); }

    [Fact]
    public void TrackedPageCountsDownCapturesShowsTheModelAndSavesTheFish()
    {
        using (Game g = Book())
        {
            g.Run("track ImageTarget_Clownfish", "wait 0.3");
            string page = g.Show("Clownfish");
            // While the page is tracked and counting down it shows green and no model.
            Assert.Contains("green", page);
            Assert.DoesNotContain("red", page);
            Assert.DoesNotContain("Model", page);
            g.Run("wait 1");
            // At 1.3 s the countdown text reads 1; by 2.8 s the model is shown.
            Assert.Contains("timeCount [text \"1\"]", g.Show("timeCount"));
            g.Run("wait 1.5");
            page = g.Show("Clownfish");
            Assert.Contains("Model", page);
            Assert.Contains("plane", page);
            Assert.DoesNotContain("green", page);
            Assert.Contains("Btn_Head", g.Show("MainPanel"));
            // The captured page is saved at 512 by 299 pixels under the fish name.
            using (Bitmap jpg = new Bitmap(Album(g, "Clownfish.jpg"))) Assert.Equal(new Size(512, 299), jpg.Size);
            // A newly coloured fish is saved with energy 10.
            Assert.Contains("\"Clownfish\":{\"_Name\":\"Clownfish\",\"_IP\":10", File.ReadAllText(Album(g, "fish.txt")));
            g.Run("lose ImageTarget_Clownfish", "track ImageTarget_Turtle", "wait 1.3");
            Assert.Contains("timeCount [text \"1\"]", g.Show("timeCount"));
            g.Run("wait 1.5");
            Assert.True(File.Exists(Album(g, "Turtle.jpg")));
            Assert.Contains("\"Turtle\":{\"_Name\":\"Turtle\"", File.ReadAllText(Album(g, "fish.txt")));
            g.Run("click ARback", "wait 0.2");
            // Both coloured fish are in the list after leaving the AR scene.
            Assert.Equal(2, Run.allFist.Count);
            g.Run("click BtnAlbum");
            Assert.Contains("scene Menu", g.Show());
            Texture t = g.Find("FishModelParent").GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture;
            Assert.Equal(512, t.width);
            // The album model uses the captured 512 by 299 picture as its texture.
            Assert.Equal(299, t.height);
        }
    }

    [Fact]
    public void PageLostDuringTheCountdownShowsRedSavesNothingAndCanStartAgain()
    {
        using (Game g = Book())
        {
            // Losing the page 0.5 s into the countdown turns its frame red.
            g.Run("track ImageTarget_Clownfish", "wait 0.5", "lose ImageTarget_Clownfish", "wait 0.3");
            string page = g.Show("Clownfish");
            Assert.Contains("red", page);
            Assert.DoesNotContain("green", page);
            g.Run("wait 3");
            // Three seconds later there is no countdown text, model or saved picture, and
            // colouring again succeeds.
            Assert.DoesNotContain("text", g.Show("timeCount"));
            Assert.DoesNotContain("Model", g.Show("Clownfish"));
            Assert.False(File.Exists(Album(g, "Clownfish.jpg")));
            Colour(g);
            Assert.Contains("Model", g.Show("Clownfish"));
            Assert.True(File.Exists(Album(g, "Clownfish.jpg")));
        }
    }

    [Fact]
    public void HeadButtonTakesA600PhotoAndResetAndBackReturn()
    {
        using (Game g = Book())
        {
            g.Run("click Btn_Head");
            Assert.Contains("Btn_TakePhoto", g.Show("HeadSetingPanel"));
            g.Run("click Btn_TakePhoto");
            string panel = g.Show("HeadSetingPanel");
            Assert.Contains("Btn_Send", panel);
            Assert.DoesNotContain("Btn_TakePhoto", panel);
            // The head photo is saved as a 600 by 600 JPG and used as the head plane's texture.
            using (Bitmap jpg = new Bitmap(Path.Combine(g.DataDir, "headPic.jpg"))) Assert.Equal(new Size(600, 600), jpg.Size);
            Assert.Equal(600, g.Get<MeshRenderer>("headPhoto").material.mainTexture.width);
            g.Run("click Btn_Rest");
            panel = g.Show("HeadSetingPanel");
            Assert.Contains("Btn_TakePhoto", panel);
            Assert.DoesNotContain("Btn_Send", panel);
            // A photo taken before Back does not stay: reopening the panel shows the take-photo
            // button again.
            g.Run("click Btn_TakePhoto", "click Btn_Back");
            string screen = g.Show("Canvas");
            Assert.DoesNotContain("HeadSetingPanel", screen);
            Assert.Contains("Btn_Head", screen);
            g.Run("click Btn_Head");
            Assert.Contains("Btn_TakePhoto", g.Show("HeadSetingPanel"));
        }
    }

    [Fact]
    public void ColouredFishSwimsInTheAROceanAndTurnsWhenTapped()
    {
        using (Game g = Book())
        {
            Colour(g);
            g.Run("scene AROcean", "wait 0.1");
            FloclContrl fish = g.Get<FloclContrl>("Clownfish");
            Vector3 target = fish.NextMovementPositoin, from = fish.transform.position;
            // Swim targets in the AR ocean lie within x ±8, y ±4 and z 11 to 29.
            Assert.InRange(target.x, -8, 8);
            Assert.InRange(target.y, -4, 4);
            Assert.InRange(target.z, 11, 29);
            g.Run("wait 1");
            Assert.True(Vector3.Distance(from, fish.transform.position) > 0.5f);
            g.Run("tap Clownfish");
            Assert.Contains("animator Turn", g.Show("Clownfish"));
            string screen = g.Show();
            Assert.Contains("particle [particles playing]", screen);
            Assert.Contains("fishclick [playing fishclick]", screen);
            g.Run("click ARback");
            Assert.Contains("scene Menu", g.Show());
        }
    }

    [Fact]
    public void HeadPhotoIsTakenShownKeptAndTheCameraSwitches()
    {
        using (Game g = new Game("PhotoScence"))
        {
            g.Run("click headPhoto");
            // Opening the head photo hides the background.
            Assert.DoesNotContain("BG", g.Show("Canvas"));
            g.Run("click Btn_Photo");
            Assert.Contains("currentPhoto [picture 512x512]", g.Show("PhotoPlane"));
            Assert.Equal(512, g.Get<UnityEngine.UI.RawImage>("headPhoto").texture.width);
            using (Bitmap jpg = new Bitmap(Path.Combine(g.DataDir, "headPic.jpg"))) Assert.Equal(new Size(512, 512), jpg.Size);
            g.Run("click btn_canel");
            Assert.DoesNotContain("currentPhoto", g.Show("PhotoPlane"));
            g.Run("click Btn_Switch");
            // Each click on the switch toggles between front and back camera, and the camera stays
            // started.
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_FRONT, CameraDevice.Instance.Direction);
            Assert.True(CameraDevice.Instance.IsStarted);
            g.Run("click Btn_Switch");
            Assert.Equal(CameraDevice.CameraDirection.CAMERA_BACK, CameraDevice.Instance.Direction);
            g.Run("click Btn_Photo", "click btn_ok");
            string screen = g.Show("Canvas");
            Assert.Contains("BG", screen);
            Assert.DoesNotContain("PhotoPlane", screen);
            // Reloading the scene shows the kept 512 by 512 photo.
            g.Run("scene PhotoScence");
            Assert.Contains("headPhoto [picture 512x512]", g.Show("headPhoto"));
            g.Run("click close");
            Assert.Contains("scene Menu", g.Show());
        }
    }

    [Fact]
    public void LoadingFillsItsBarThenOpensTheNamedScene()
    {
        using (Game g = new Game("Loading"))
        {
            float last = 0;
            // While the Loading scene is open, the fill must rise strictly at every 0.1 s step.
            while (g.Show().Contains("scene Loading"))
            {
                float fill = g.Get<UnityEngine.UI.Image>("sl").fillAmount;
                Assert.True(fill > last, "the bar rises");
                last = fill;
                g.Run("wait 0.1");
            }
            Assert.True(last >= 0.9f);
            Assert.Contains("scene Menu", g.Show());
            try
            {
                // Names another scene for the Loading scene to open, which then follows about 1.5
                // s later.
                AsyncLoad.AsyncLoading("PhotoScence");
                g.Run("wait 0.1");
                Assert.Contains("scene Loading", g.Show());
                g.Run("wait 1.5");
                Assert.Contains("scene PhotoScence", g.Show());
            }
            finally { AsyncLoad.AsyncLoading("Menu"); }
        }
    }
}
