/*
 * Drives the JoinStart scene through pushing and popping the scan panel. CanvasGroup raycast
 * blocking and alpha show that the panel underneath is paused and resumed, and that the scan panel
 * fades in and out. Reopening the panel must reuse the one existing instance.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PanelStackTests
{
    [Fact]
    public void PushPausesTheTopAndEntersOncePopExitsAndResumes()
    {
        using (Game g = new Game("JoinStart"))
        {
            g.Run("wait 2.2");
            CanvasGroup start = g.Get<CanvasGroup>("MainStartPanel(Clone)");
            Assert.True(start.blocksRaycasts);
            g.Run("click scan", "wait 0.3");
            CanvasGroup scan = g.Get<CanvasGroup>("MainScanPanel(Clone)");
            // Pushing the scan panel stops the start panel from blocking raycasts, so the start
            // panel no longer takes clicks.
            Assert.False(start.blocksRaycasts);
            Assert.True(scan.blocksRaycasts);
            Assert.Equal(1, scan.alpha, 2);
            g.Run("click MainScanPanel(Clone)/back", "wait 0.3");
            Assert.False(scan.blocksRaycasts);
            Assert.Equal(0, scan.alpha, 2);
            Assert.True(start.blocksRaycasts);
            g.Run("click scan", "wait 0.3");
            // A second push finds the existing MainScanPanel rather than creating another one.
            Assert.Single(Object.FindObjectsOfType<MainScanPanel>());
            Assert.True(scan.blocksRaycasts);
        }
    }
}
