/*
 * Drives the menus through the virtual pad and checks the game's private menu fields after each
 * input. Every test starts a fresh trial game through Show.Play, so the pause items that need the
 * full version must leave their settings alone here. The audio tests call HoldAudio first, so only
 * the game's own pause or stop calls can end a preview cue.
 */
using Xunit;

namespace Fireworks.Tests
{
    /// <summary>
    /// The rules the main and pause menus rest on: held steps, trial limits and the
    /// volume previews.
    /// </summary>
    public class MenuTests
    {
        [Fact]
        public void HeldDPadJumpsOnceThenStepsEveryFortyUpdates()
        {
            Show.Play(show =>
            {
                show.OpenMainMenu();
                // Per the test's name, the press moves once and each forty held updates move once
                // more, so 100 updates make three moves and end on item 4.
                show.Hold("DPadDown", 100);
                Assert.Equal(4, show.Get<int>("startMenuSelection"));

                // Three ups return to the first item, which A uses to start the show before
                // pausing.
                show.Tap("DPadUp", 3);
                show.Tap("A");
                show.Pause();
                show.Tap("DPadDown", 3);
                Assert.Equal(4, show.Get<int>("menuSelection"));
                // Holding right raises the value; holding left for 320 updates runs it all the way
                // down, where it stops at 0 with the flag off.
                show.Hold("DPadRight", 55);
                Assert.Equal(31, (int)show.Get<float>("backFlashFloat"));
                show.Hold("DPadLeft", 320);
                Assert.Equal(0, (int)show.Get<float>("backFlashFloat"));
                Assert.False(show.Get<bool>("isBackFlash"));
            });
        }

        [Fact]
        public void TrialPauseMenuIgnoresTheFullVersionItems()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Pause();
                // The loop only moves down, so the items must be listed in rising order; each
                // reached item gets one right tap.
                foreach (int item in new[] { 1, 3, 5, 6, 7 })
                {
                    while (show.Get<int>("menuSelection") != item)
                    {
                        show.Tap("DPadDown");
                    }
                    show.Tap("DPadRight");
                }
                Assert.False(show.Get<bool>("isRumbleOn"));
                Assert.Equal(0f, show.Get<float>("crowdVolume"));
                Assert.Equal(0f, show.Get<float>("menuFrequencyFloat"));
                Assert.Equal(0f, show.Get<float>("menuBackgroundFloat"));
                Assert.True(show.Get<bool>("isGUIOn"));
            });
        }

        [Fact]
        public void PauseMenuOverlaysOpenWithAAndCloseWithB()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Pause();
                // The pause menu opens on item 1 (three downs give item 4 in the first test), so
                // four ups wrap round to item 8, the controls overlay.
                show.Tap("DPadUp", 4);
                Assert.Equal(8, show.Get<int>("menuSelection"));
                show.Tap("A");
                Assert.True(show.Get<bool>("showControls"));
                show.Tap("B");
                Assert.False(show.Get<bool>("showControls"));
                Assert.True(show.Get<bool>("isPaused"));

                // Item 9, one below, opens the how-to overlay the same way, and B again leaves the
                // game paused.
                show.Tap("DPadDown");
                show.Tap("A");
                Assert.True(show.Get<bool>("showHowTo"));
                show.Tap("B");
                Assert.False(show.Get<bool>("showHowTo"));
                Assert.True(show.Get<bool>("isPaused"));
            });
        }

        [Fact]
        public void HighlightingTheCrowdVolumePlaysItsPreviewAndLeavingPausesIt()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Pause();
                show.HoldAudio();
                show.Tap("DPadDown", 2);
                Microsoft.Xna.Framework.Audio.Cue preview = show.Get<Microsoft.Xna.Framework.Audio.Cue>("cueCrowdMenu");
                Assert.True(preview.IsPlaying);
                // Leaving the item pauses the crowd preview instead of stopping it.
                show.Tap("DPadDown");
                Assert.True(preview.IsPaused);
            });
        }

        [Fact]
        public void HighlightingTheFireworksVolumePlaysItsStoredPreviewAndLeavingOrResumingStopsIt()
        {
            Show.Play(show =>
            {
                // The game replaces the stored cue each time the preview starts again.
                System.Func<bool> previewPlaying = () => show.Get<Microsoft.Xna.Framework.Audio.Cue>("cueMortarMenu").IsPlaying;
                show.StartTheShow();
                show.Pause();
                show.HoldAudio();
                show.Tap("DPadDown");
                Assert.True(previewPlaying());
                // Changing the value and then moving off must leave no preview playing.
                show.Tap("DPadLeft");
                show.Tap("DPadUp");
                Assert.False(previewPlaying());

                show.Tap("DPadDown");
                Assert.True(previewPlaying());
                // Start resumes the show, which also stops the preview.
                show.Tap("Start");
                Assert.False(previewPlaying());
            });
        }
    }
}
