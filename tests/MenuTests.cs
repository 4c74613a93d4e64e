// Paint mode's menu (Menu): language, buttons, album, aquarium, quiz, feeding, shark, rest reminder;
// the album table's rules (DataMgrBase).
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Builds one JSON album entry keyed by the fish name; Fish("Clownfish", 10) gives
    /// "Clownfish":{"_Name":"Clownfish","_IP":10}.
    /// </summary>
    static string Fish(string name, int energy)
    {
        return "\"" + name + "\":{\"_Name\":\"" + name + "\",\"_IP\":" + energy + "}";
    }

    /// <summary>
    /// Each call gets its own temporary data folder whose album file is a JSON object of the given
    /// entries, or "{}" when none are given.
    /// </summary>
    static Game Menu(params string[] fishes)
    {
        string dir = Path.Combine(Path.GetTempPath(), "aquarium-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(dir, "FishAblum"));
        File.WriteAllText(Path.Combine(dir, "FishAblum/fish.txt"), "{" + string.Join(",", fishes) + "}");
        return new Game("Menu", dir);
    }

    static string FishFile(Game g) { return File.ReadAllText(Path.Combine(g.DataDir, "FishAblum/fish.txt")); }
    static string T(Game g, string path) { return g.Get<Text>(path).text; }
    /// <summary>
    /// These tests treat a zero local scale as a closed panel.
    /// </summary>
    static bool Hidden(Game g, string path) { return g.Find(path).transform.localScale == Vector3.zero; }
    /// <summary>
    /// Reads the two operands and operator on screen, works out the answer, then picks the first of
    /// A, B, C whose value matches (right) or does not match (wrong); for 7 - 3 with A=5, B=4, C=2,
    /// right gives ChoiceB and wrong gives ChoiceA.
    /// </summary>
    static string Choice(Game g, bool right)
    {
        int a = int.Parse(T(g, "firstElement")), b = int.Parse(T(g, "twoElement"));
        int answer = T(g, "suanFa") == "+" ? a + b : a - b;
        return "Choice" + "ABC".First(x => (int.Parse(T(g, x.ToString())) == answer) == right);
    }
    static void WaitFor(Game g, Func<bool> done, float seconds)
    {
        // Advances the game in half-second steps until done or the time is spent; the final assert
        // fails on time-out.
        for (float t = 0; t < seconds && !done(); t += 0.5f) g.Run("wait 0.5");
        Assert.True(done());
    }

    [Fact]
    public void LanguageButtonSwitchesTheStoredLanguageAndTheTextsFollow()
    {
        using (Game g = Menu())
        {
            // The stored language key is spelt as in the prefs output.
            Assert.Contains("_Luanguage = CH", g.Run("prefs"));
            Assert.Equal("CH", LocalizationManager.CurrentLanguage);
            Assert.DoesNotContain("mark", g.Show("BtnLanguage"));
            g.Run("click BtnLanguage");
            Assert.Contains("_Luanguage = EN", g.Run("prefs"));
            Assert.Contains("mark", g.Show("BtnLanguage"));
            // The panel texts switch to English as soon as the button is clicked.
            Assert.Contains("Are you sure you want to exit", g.Show("QuitPanel"));
            Assert.Contains("Remove all fish and exit", g.Show("CleanPanel"));
            // Reloading the scene keeps the language read back from prefs.
            g.Run("scene Menu");
            Assert.Equal("EN", LocalizationManager.CurrentLanguage);
            g.Run("click BtnLanguage");
            Assert.Contains("_Luanguage = CH", g.Run("prefs"));
            Assert.Contains("确定退出？", g.Show("QuitPanel"));
        }
    }

    [Fact]
    public void HelpPagesTurnWithSwipesAndBackOpensModeSelect()
    {
        using (Game g = Menu())
        {
            // Reduces the show output to the state word after each dot sprite, for example "On Off
            // Off ".
            Func<string> dots = () => Regex.Replace(g.Show("dots"), @"[\s\S]*?sprite dot(\w+)\]\s*", "$1 ");
            Assert.DoesNotContain("HelpPanel", g.Show());
            g.Run("click BtnOpenClose", "swipe 400 0");
            // A rightward swipe on the first page leaves it on page one.
            Assert.Equal("On Off Off ", dots());
            // The vertical swipe does not turn a page; after the left swipe page one has slid to x
            // -2000.
            g.Run("swipe -400 0", "swipe 0 -400", "wait 0.3");
            Assert.Equal("Off On Off ", dots());
            Assert.Equal(-2000, g.Find("page1").transform.localPosition.x, 1);
            // Two more left swipes stop on the third of the three pages.
            g.Run("swipe -400 0", "swipe -400 0");
            Assert.Equal("Off Off On ", dots());
            g.Run("swipe 400 0", "wait 0.3");
            Assert.Equal("Off On Off ", dots());
            g.Run("click BtnHelpClose");
            Assert.DoesNotContain("HelpPanel", g.Show());
            g.Run("click BtnBack", "wait 0.1");
            Assert.Contains("scene StartSelectType", g.Show());
        }
    }

    [Fact]
    public void QuitDialogsOpenCancelAndQuitAndOnlyYesClearsTheAlbum()
    {
        using (Game g = Menu())
        {
            // The half-second waits let the panel's open and close animations finish before its
            // scale is read.
            g.Run("click BtnExit", "wait 0.6");
            Assert.False(Hidden(g, "QuitPanel"));
            g.Run("click QuitPanel/BG/Canecl", "wait 0.6");
            Assert.True(Hidden(g, "QuitPanel"));
            g.Run("key Escape", "wait 0.6");
            // Escape opens the same quit panel and does not quit the game by itself.
            Assert.False(Hidden(g, "QuitPanel") || g.Player.Quit);
            g.Run("click QuitPanel/BG/OK");
            Assert.True(g.Player.Quit);
        }
        // Both buttons of the clean-exit panel quit; only OK empties the album file to "{}".
        foreach (string button in new[] { "Canecl", "OK" })
            using (Game g = Menu(Fish("Clownfish", 10)))
            {
                g.Run("click BtnExitClean", "wait 0.6", "click CleanPanel/BG/" + button);
                Assert.True(g.Player.Quit);
                Assert.Equal(button == "OK", FishFile(g) == "{}");
            }
    }

    [Fact]
    public void AlbumShowsEachFishFromTheTableInTheCurrentLanguage()
    {
        // A fresh launch: the table loads once per run, and Test lists it then.
        ((IDictionary)typeof(DataSetMgr).GetField("m_loadingFileList", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        // The launch-time load logs each loaded row, which the polling below waits for.
        using (Game g = Menu(Fish("Clownfish", 10)))
        {
            // A 64 by 32 picture saved under the fish name becomes the album model's texture,
            // checked by its width below.
            File.WriteAllBytes(Path.Combine(g.DataDir, "FishAblum/Clownfish.jpg"), new Texture2D(64, 32).EncodeToJPG());
            // The table loads in the background, so this steps the game and also sleeps 20 ms of
            // real time per step, up to 100 steps.
            for (int i = 0; i < 100 && !g.Log.Contains("Clownfish--------"); i++) { g.Run("wait 0.1"); System.Threading.Thread.Sleep(20); }
            Assert.Contains("Clownfish--------小丑鱼", g.Log);
            g.Run("click BtnAlbum", "wait 0.3");
            string album = g.Show("Album");
            Assert.Contains("fishTitle [text \"小丑鱼\"]", album);
            Assert.Contains("fishDesc [text \"小丑鱼住在海葵", album);
            Assert.Contains("fishIcon [sprite Clownfish]", album);
            Assert.Contains("m_AudioSource_Desc [playing Clownfish]", album);
            // Assert.Same checks that the clip is the very asset loaded from the language's voice
            // folder.
            Assert.Same(Resources.Load<AudioClip>("Voice/CH/Clownfish"), g.Get<AudioSource>("m_AudioSource_Desc").clip);
            Assert.Equal(64, g.Find("FishModelParent").GetComponentInChildren<SkinnedMeshRenderer>().material.mainTexture.width);
            Assert.DoesNotContain("Canvas1", g.Show());
            g.Run("click Content/Turtle", "wait 0.3");
            Assert.Equal("海龟", T(g, "fishTitle"));
            Assert.Equal("Turtle", g.Find("FishModelParent").transform.GetChild(0).name);
            // Choosing another fish replaces the model, so exactly one model stays under the
            // parent.
            Assert.Equal(1, g.Find("FishModelParent").transform.childCount);
            g.Run("click btn_Back", "wait 0.3");
            Assert.True(Hidden(g, "Album"));
            Assert.Equal(0, g.Find("FishModelParent").transform.childCount);
            // After switching to English and reopening, title and voice come from the English
            // columns and folder.
            g.Run("click BtnLanguage", "click BtnAlbum", "wait 0.3");
            Assert.Equal("Clownfish", T(g, "fishTitle"));
            Assert.Same(Resources.Load<AudioClip>("Voice/EN/Clownfish"), g.Get<AudioSource>("m_AudioSource_Desc").clip);
        }
    }

    [Fact]
    public void AlbumTableThatIsMissingOrHasAnUnknownColumnLogsAnErrorAndKeepsItsRows()
    {
        // The folder is laid out behind a jar:file URL prefix ending in !/assets/Config/, which is
        // the form LoadDataFile is given here.
        string dir = Path.Combine(Path.GetTempPath(), "album-table-" + Guid.NewGuid().ToString("N")), prePath = "jar:file://" + dir + "!/assets/Config/";
        Directory.CreateDirectory(dir + "/assets/Config");
        using (Game g = Menu())
        {
            AlbumListMgr table = new AlbumListMgr();
            // Writes the table only when text is given, loads it and waits up to 3 s for the
            // callback's result; null leaves the file missing.
            Func<string, bool> load = text =>
            {
                if (text != null) File.WriteAllText(dir + "/assets/Config/AlbumList.txt", text);
                bool? finished = null;
                table.LoadDataFile(prePath, (name, ok) => finished = ok);
                WaitFor(g, () => finished != null, 3);
                return finished.Value;
            };
            Assert.False(load(null));
            // A missing file reports failure and logs an error naming the full path.
            Assert.Contains("[error] 配置表读取失败：" + prePath + "AlbumList.txt", g.Log);
            Assert.True(load("ID\tName_CH\nClownfish\t小丑鱼\n"));
            Assert.Equal("小丑鱼", table.GetDataById("Clownfish").Name_CH);
            Assert.Null(table.GetDataById("Shark"));
            // An unknown header column fails the load and logs an error naming the column number
            // and header.
            Assert.False(load("ID\tColour\nTurtle\tgreen\n"));
            Assert.Contains("[error] 配置表 AlbumList.txt 第 2 列 \"Colour\" 不是 AlbumListBean 的属性", g.Log);
            // The failed load keeps the rows from the earlier load and adds none of its own.
            Assert.NotNull(table.GetDataById("Clownfish"));
            Assert.Null(table.GetDataById("Turtle"));
        }
        // Runs after the using block, so the Game is disposed before its table folder is removed.
        Directory.Delete(dir, true);
    }

    [Fact]
    public void SavedFishSwimAroundTheCameraCentreAndTurnWhenTapped()
    {
        using (Game g = Menu(Fish("Clownfish", 10), Fish("Octopus", 4)))
        {
            Camera cam = g.Get<Camera>("Main Camera");
            Vector3 centre = g.Find("CamCenter").transform.position;
            Transform fish = g.Find("Clownfish").transform;
            Vector3 start = fish.position;
            int inView = 0;
            for (int i = 0; i < 30; i++)
            {
                g.Run("wait 1");
                // Each new swim target must stay within 8, 4 and 9 units of the camera centre on
                // x, y and z.
                Vector3 d = g.Get<FloclContrl>("Clownfish").NextMovementPositoin - centre;
                Assert.True(Math.Abs(d.x) <= 8 && Math.Abs(d.y) <= 4 && Math.Abs(d.z) <= 9, "target " + d);
                Assert.True(Vector3.Distance(fish.position, centre) < 16, "at " + fish.position);
                Vector3 s = cam.WorldToScreenPoint(fish.position);
                // A point counts as on screen when it is in front of the camera (z > 0) and inside
                // the pixel rectangle.
                if (s.z > 0 && s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height) inView++;
            }
            Assert.True(Vector3.Distance(start, fish.position) > 1);
            // The fish must be visible in at least half of the 30 one-second samples.
            Assert.True(inView >= 15, "in view " + inView + " of 30 s");
            g.Run("tap Clownfish");
            Assert.Contains("animator Turn", g.Show("Clownfish"));
            // The turn plays on the tapped fish only.
            Assert.DoesNotContain("animator Turn", g.Show("Octopus"));
            Assert.Contains("particles playing", g.Show("Ocean/particle"));
            Assert.Contains("playing fishclick", g.Show("sound/fishclick"));
        }
    }

    [Fact]
    public void RightAnswerShowsAGiftAndSendsFoodThatTheFishEats()
    {
        using (Game g = Menu(Fish("Clownfish", 3)))
        {
            g.Run("click Bubble(Clone)");
            g.Run("click " + Choice(g, true), "wait 0.6");
            Assert.False(Hidden(g, "right"));
            // The gift picture is one of five sprites, gift0 to gift4.
            Assert.Matches("giftPic \\[sprite gift[0-4]\\]", g.Show("right"));
            Assert.Contains("playing right", g.Show("rightAudio"));
            g.Run("wait 2");
            Assert.True(Hidden(g, "quizzesPanel") && Hidden(g, "right"));
            Assert.Contains("[sprite food", g.Show("foodParent"));
            // Feeding lifts the saved energy from 3 to 4; the food trip can take many seconds, so
            // this waits up to 20.
            WaitFor(g, () => FishFile(g).Contains("\"_IP\":4"), 20);
            g.Run("wait 0.2");
            // The energy bar shows energy over ten, so 4 gives a fill of 0.4.
            Assert.Contains("energy [fill 0.4]", g.Show("Clownfish"));
            Assert.DoesNotContain("[sprite food", g.Show("foodParent"));
        }
    }

    [Fact]
    public void FedEnergyNeverPassesTen()
    {
        using (Game g = Menu(Fish("Clownfish", 10)))
        {
            string saved = FishFile(g);
            g.Run("click BtnLanguage", "click Bubble(Clone)");
            g.Run("click " + Choice(g, true), "wait 0.6");
            // In English the right-answer sound plays from its English source.
            Assert.Contains("playing right_en", g.Show("rightAudio_en"));
            WaitFor(g, () => g.Log.Contains("碰到了饲料"), 20);
            // At energy 10, eating the food leaves the saved file exactly as it was, and the bar
            // stays full.
            Assert.Equal(saved, FishFile(g));
            Assert.Contains("energy [fill 1]", g.Show("Clownfish"));
        }
    }

    [Fact]
    public void WrongChoiceShowsTheWrongPopupBackClosesAndBubblesKeepToThree()
    {
        using (Game g = Menu())
        {
            g.Run("click Bubble(Clone)", "wait 0.5");
            Assert.False(Hidden(g, "quizzesPanel"));
            g.Run("click btn_back", "wait 0.5");
            Assert.True(Hidden(g, "quizzesPanel"));
            Assert.Contains("playing click", g.Show("audio/clickAudio"));
            g.Run("click Bubble(Clone)");
            g.Run("click " + Choice(g, false), "wait 0.6");
            Assert.False(Hidden(g, "wrong"));
            Assert.Contains("playing wrong", g.Show("wrongAudio"));
            g.Run("wait 1.5");
            Assert.True(Hidden(g, "quizzesPanel") && Hidden(g, "wrong"));
            // No toggle in the quiz panel stays on after the wrong-answer popup closes.
            Assert.DoesNotContain("[on]", g.Show("quizzesPanel"));
            g.Run("wait 12");
            // After 12 s the food parent holds exactly three bubbles.
            Assert.Equal(3, Regex.Matches(g.Show("foodParent"), "Bubble\\(Clone\\) \\[sprite bubble\\]").Count);
        }
    }

    [Fact]
    public void QuestionsAreSumsOrDifferencesWithThreeDifferentChoices()
    {
        using (Game g = Menu())
        {
            BubbleMove bubble = g.Find("foodParent").GetComponentInChildren<BubbleMove>();
            for (int i = 0; i < 200; i++)
            {
                bubble.CreateQues();
                int a = int.Parse(T(g, "firstElement")), b = int.Parse(T(g, "twoElement"));
                string op = T(g, "suanFa");
                // By operator precedence this reads "+", or "-" with a ≥ b, so no question has a
                // negative answer.
                Assert.True(op == "+" || op == "-" && a >= b, a + op + b);
                int[] choices = { int.Parse(T(g, "A")), int.Parse(T(g, "B")), int.Parse(T(g, "C")) };
                // Three distinct values, one of which is the right answer.
                Assert.Equal(3, choices.Distinct().Count());
                Assert.Contains(op == "+" ? a + b : a - b, choices);
            }
        }
    }

    [Fact]
    public void SharkShownAgainEatsTheNearestFishAndHidesAfterTwentyTaps()
    {
        using (Game g = Menu(Fish("Clownfish", 10)))
        {
            Assert.DoesNotContain("\n  BadShark", g.Show());
            // Shown, hidden before its first hunt, shown again: it hunts.
            g.Run("click btnBadShark", "click btnBadShark", "click btnBadShark");
            WaitFor(g, () => g.Log.Contains("鱼死被吃了"), 30);
            // The eaten fish is gone from the in-memory list and from the saved album.
            Assert.Empty(Run.allFist);
            Assert.Equal("{}", FishFile(g));
            for (int i = 0; i < 19; i++) g.Run("tap BadShark");
            // After 19 of 20 taps the blood bar is at 1/20 = 0.05; the 20th tap hides the shark.
            Assert.Contains("m_bood [fill 0.05]", g.Show("BadShark"));
            g.Run("tap BadShark");
            Assert.DoesNotContain("\n  BadShark", g.Show());
            g.Run("click btnBadShark");
            // Showing the shark again starts it at full blood.
            Assert.Contains("m_bood [fill 1]", g.Show("BadShark"));
            g.Run("click btnBadShark");
            Assert.DoesNotContain("\n  BadShark", g.Show());
        }
    }

    [Fact]
    public void RestReminderStopsTheGameAfterThirtyMinutesOfPlayInAnyScene()
    {
        using (Game g = new Game())
        {
            // At speed 2000, 1795 s is just under the 1800 s of thirty minutes, and the extra 10 s
            // crosses it.
            g.Run("speed 2000", "wait 1795");
            Assert.True(Hidden(g, "TimeRemind/Panel"));
            g.Run("wait 10");
            Assert.False(Hidden(g, "TimeRemind/Panel"));
            Assert.Contains("你已经连续玩了 30 分钟，请注意休息", g.Show("TimeRemind"));
            // The reminder pauses the game with a time scale of 0; closing it restores 1.
            Assert.Equal(0, Time.timeScale);
            g.Run("click TimeRemind/Panel/Close");
            Assert.Equal(1, Time.timeScale);
            Assert.True(Hidden(g, "TimeRemind/Panel"));
        }
    }
}
