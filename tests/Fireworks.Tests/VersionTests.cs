/*
 * Compares trial and full version on the firework slider, the backdrop cycle, the main menu, the
 * mega shell, the pause settings and the defaults applied when the version changes. FullVersion
 * and Trial flip the purchase flag and run one update, so the game sees each switch before the
 * next assertion.
 */
using System.Linq;
using _4thOfJuly;
using Xunit;

namespace Fireworks.Tests
{
    /// <summary>
    /// What the trial allows, what the full version adds, and the switch between the two. The full
    /// version is reached only by flipping the gamer-services stand-in in test code.
    /// </summary>
    public class VersionTests
    {
        [Fact]
        public void TrialStopsTheSliderAtSixAndTheFullVersionAtFifty()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                // Full right trigger for 100 updates runs into the trial cap; the range leaves
                // room just above 6.
                show.Pad("trigger Right 1");
                show.Step(100);
                Assert.InRange(show.Get<float>("fireworksAdjustment"), 6f, 6.2f);

                // After the switch, the still-held trigger climbs on to the cap of 50, and the
                // count follows.
                show.FullVersion();
                show.Step(300);
                show.Pad("trigger Right 0");
                Assert.InRange(show.Get<float>("fireworksAdjustment"), 50f, 50.2f);
                Assert.Equal(50, show.Get<int>("numberOfFireworks"));

                // Full left trigger brings the slider back down to exactly 0.
                show.Pad("trigger Left 1");
                show.Step(300);
                show.Pad("trigger Left 0");
                Assert.Equal(0f, show.Get<float>("fireworksAdjustment"));
            });
        }

        [Fact]
        public void TrialCyclesTheFirstFourBackdropsAndTheFullVersionAllSeventeen()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                // Four rights from backdrop 0 return to 0, so the trial cycles backdrops 0 to 3.
                show.Tap("DPadRight", 4);
                Assert.Equal(0, show.Get<int>("currentBGImage"));

                show.FullVersion();
                // In full, one left from 0 wraps to 16 and one right wraps back, so there are 17.
                show.Tap("DPadLeft");
                Assert.Equal(16, show.Get<int>("currentBGImage"));
                show.Tap("DPadRight");
                Assert.Equal(0, show.Get<int>("currentBGImage"));
            });
        }

        [Fact]
        public void FullVersionMainMenuHasFourItemsTheLastOfWhichExits()
        {
            Show.Play(show =>
            {
                show.FullVersion();
                show.OpenMainMenu();
                // Up from the first item wraps to item 4 and down from 4 wraps to 1; A on item 4
                // quits.
                show.Tap("DPadUp");
                Assert.Equal(4, show.Get<int>("startMenuSelection"));
                show.Tap("DPadDown");
                Assert.Equal(1, show.Get<int>("startMenuSelection"));
                show.Tap("DPadUp");
                show.Tap("A");
                Assert.True(show.IsExiting);
            });
        }

        [Fact]
        public void MegaShellNeedsTheFullVersionBothSticksAndTenSeconds()
        {
            Show.Play(show =>
            {
                show.SkipSplash();
                // Both sticks stay pressed for the rest of the test.
                show.Pad("press LeftStick");
                show.Pad("press RightStick");
                show.Step(2);
                Assert.DoesNotContain(show.Shells, shell => shell.IsMegaShell);

                show.FullVersion();
                // One update after the switch, exactly one live mega shell sits in slot 6 or
                // lower, with a power of at least 150 and a second texture.
                show.Step(1);
                Shell[] megas = show.Shells.Where(shell => shell.IsMegaShell).ToArray();
                Assert.Single(megas);
                Assert.True(System.Array.IndexOf(show.Shells, megas[0]) <= 6);
                Assert.False(megas[0].ShellDead);
                Assert.True(megas[0].ShellPow1 >= 150f);
                Assert.NotEqual("", megas[0].ShellExplosionTexture2);

                // 40 more updates, 0.2 s, with the sticks still held add no second one.
                show.Step(40);
                Assert.Single(show.Shells, shell => shell.IsMegaShell);
            });
        }

        [Fact]
        public void FullVersionPauseItemsChangeTheirSettings()
        {
            Show.Play(show =>
            {
                show.FullVersion();
                show.StartTheShow();
                show.Pause();
                // The menu opens on item 1, where left turns vibration off; two downs reach item
                // 3, where right raises the crowd volume from 50 to 51; four more reach item 7,
                // where right hides the GUI.
                show.Tap("DPadLeft");
                Assert.False(show.Get<bool>("isRumbleOn"));
                show.Tap("DPadDown", 2);
                show.Tap("DPadRight");
                Assert.Equal(51, (int)show.Get<float>("crowdVolume"));
                show.Tap("DPadDown", 4);
                show.Tap("DPadRight");
                Assert.False(show.Get<bool>("isGUIOn"));
            });
        }

        [Fact]
        public void BuyingRestoresTheFullDefaultsAndTheTrialTurnsCrowdAndVibrationOff()
        {
            Show.Play(show =>
            {
                // The trial starts with crowd and vibration off; the cursor is moved to item 4 so
                // the reset to 1 on buying shows.
                show.StartTheShow();
                Assert.False(show.Get<bool>("isCrowdOn"));
                Assert.False(show.Get<bool>("isRumbleOn"));
                show.Pause();
                show.Tap("DPadDown", 3);

                show.FullVersion();
                Assert.Equal(50f, show.Get<float>("crowdVolume"));
                Assert.True(show.Get<bool>("isCrowdOn"));
                Assert.True(show.Get<bool>("isRumbleOn"));
                Assert.Equal(1, show.Get<int>("menuSelection"));

                // Back in trial, the crowd volume drops to 0 and both switches go off again.
                show.Trial();
                Assert.Equal(0f, show.Get<float>("crowdVolume"));
                Assert.False(show.Get<bool>("isCrowdOn"));
                Assert.False(show.Get<bool>("isRumbleOn"));
            });
        }
    }
}
