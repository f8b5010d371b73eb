using System;
using System.IO;
using System.Linq;
using _4thOfJuly;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Xunit;

namespace Fireworks.Tests
{
    /// <summary>
    /// One test for each job the game offers (shared/GAME.md), played through the pad.
    /// </summary>
    public class JobTests
    {
        [Fact]
        public void Job01_ASkipsTheSplashToTheStartScreen()
        {
            Show.Play(show =>
            {
                // Ten steps are not enough to leave the splash on their own: gameMode still names
                // it.
                show.Step(10);
                Assert.Equal("splashDALTETEC", show.Get<string>("gameMode"));

                // After the skip the start screen runs its automatic show, and pad input is read
                // from player one.
                show.SkipSplash();

                Assert.Equal("randomShow", show.Get<string>("gameMode"));
                Assert.True(show.Get<bool>("isStartScreen"));
                Assert.False(show.Get<bool>("isStartMenu"));
                Assert.Equal(PlayerIndex.One, show.Get<PlayerIndex>("playerIndex"));
            });
        }

        [Fact]
        public void Job02_StartScreenShowsAnAutomaticShowAndStartOpensTheMainMenu()
        {
            Show.Play(show =>
            {
                show.SkipSplash();
                // The start screen's automatic show uses six shells; the index check below (0 to
                // 5) relies on this count.
                Assert.Equal(6, show.Get<int>("numberOfFireworks"));

                // A live shell is one whose ShellDead is false; up to 2000 steps are allowed for
                // the first launch.
                Assert.True(show.StepUntil(() => show.Shells.Any(shell => !shell.ShellDead), 2000));
                Assert.InRange(Array.FindIndex(show.Shells, shell => !shell.ShellDead), 0, 5);

                show.Tap("Start");
                Assert.True(show.Get<bool>("isStartMenu"));
                Assert.False(show.Get<bool>("isStartScreen"));
            });
        }

        [Fact]
        public void Job03_TrialMainMenuMovesWithWrapAndBGoesBack()
        {
            Show.Play(show =>
            {
                show.OpenMainMenu();
                // Selection numbers start at 1, not 0.
                Assert.Equal(1, show.Get<int>("startMenuSelection"));

                // Up from the first item wraps to 6, the last of the six trial menu items; down
                // from 6 wraps back to 1.
                show.Tap("DPadUp");
                Assert.Equal(6, show.Get<int>("startMenuSelection"));
                show.Tap("DPadDown");
                Assert.Equal(1, show.Get<int>("startMenuSelection"));
                // Two taps from 1 land on 3.
                show.Tap("DPadDown", 2);
                Assert.Equal(3, show.Get<int>("startMenuSelection"));

                show.Tap("B");
                Assert.True(show.Get<bool>("isStartScreen"));
                Assert.False(show.Get<bool>("isStartMenu"));
            });
        }

        [Fact]
        public void Job04_OverlaysOpenWithAAndCloseWithB()
        {
            Show.Play(show =>
            {
                show.OpenMainMenu();
                // Each overlay is one further step down: item 2 shows the controls, item 3 the
                // how-to, item 4 the full-version page, and B returns to the still open main menu.
                show.Tap("DPadDown");
                show.Tap("A");
                Assert.True(show.Get<bool>("showControls"));
                show.Tap("B");
                Assert.False(show.Get<bool>("showControls"));
                Assert.True(show.Get<bool>("isStartMenu"));

                show.Tap("DPadDown");
                show.Tap("A");
                Assert.True(show.Get<bool>("showHowTo"));
                show.Tap("B");
                Assert.False(show.Get<bool>("showHowTo"));

                show.Tap("DPadDown");
                show.Tap("A");
                Assert.True(show.Get<bool>("showFullVersion"));
                show.Tap("B");
                Assert.False(show.Get<bool>("showFullVersion"));
            });
        }

        [Fact]
        public void Job05_BuyNowSignsInAndAsksForALiveAccount()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                Show.Play(show =>
                {
                    show.OpenMainMenu();
                    // Four taps down from 1 reach item 5, the Buy Now entry.
                    show.Tap("DPadDown", 4);
                    Assert.Equal(5, show.Get<int>("startMenuSelection"));

                    show.Tap("A");

                    Assert.NotNull(Gamer.SignedInGamers[PlayerIndex.One]);
                    Assert.Contains("XBOX Live Account Required!", output.ToString());
                    // Nothing can buy the game here, so trial mode holds; moving on to item 6
                    // shows the menu still takes input after the box.
                    Assert.True(Guide.IsTrialMode);
                    show.Tap("DPadDown");
                    Assert.Equal(6, show.Get<int>("startMenuSelection"));
                });
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void Job06_TheShowLaunchesAsManyShellsAsTheSliderSets()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                Assert.False(show.Get<bool>("isStartMenu"));
                // The player's show starts with no shells; holding the right trigger fully for 60
                // steps raises the slider to 6, and releasing it keeps that value.
                Assert.Equal(0, show.Get<int>("numberOfFireworks"));

                show.Pad("trigger Right 1");
                show.Step(60);
                show.Pad("trigger Right 0");
                Assert.Equal(6, show.Get<int>("numberOfFireworks"));

                Assert.True(show.StepUntil(() => show.Shells.Any(shell => !shell.ShellDead), 2000));
                Shell shell = show.Shells.First(s => !s.ShellDead);
                // Only the first six shell slots launch, matching the slider.
                Assert.True(Array.IndexOf(show.Shells, shell) < 6);
                Assert.True(show.StepUntil(() => shell.ShellDead, 1000));
                // Fewer than 2000 free particles means the burst took particles from the explosion
                // trail pool.
                Assert.True(Game1.explosionTrail.FreeParticleCount < 2000);

                show.Tap("Back");
                // Back resets the slider to zero.
                Assert.Equal(0, show.Get<int>("numberOfFireworks"));
            });
        }

        [Fact]
        public void Job07_LeftShoulderLaunchesAShellWhereTheRightStickAims()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                // Full right on the right stick aims the next manual launch rightward.
                show.Pad("stick Right 1 0");
                show.Tap("LeftShoulder");

                Shell shell = show.Shells.Single(s => !s.ShellDead);
                Assert.True(shell.IsUserShell);
                show.Step(5);
                // Five steps let the body move, so its velocity reflects the aim: positive X,
                // negative Y.
                Assert.True(shell.ShellBody.LinearVelocity.X > 0);
                Assert.True(shell.ShellBody.LinearVelocity.Y < 0);

                show.Pad("stick Right -1 0");
                // The second launch is aimed left with the left stick pulled fully down, after 30
                // steps between the launches.
                show.Pad("stick Left 0 -1");
                show.Step(30);
                show.Tap("LeftShoulder");
                Shell second = show.Shells.Single(s => !s.ShellDead && s != shell);
                show.Step(5);
                Assert.True(second.ShellBody.LinearVelocity.X < 0);
                Assert.False(second.Explosion1Trail);
                Assert.False(second.Explosion2Trail);
            });
        }

        [Fact]
        public void Job08_FaceButtonsToggleTheBurstColours()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Tap("A");
                show.Tap("B");
                show.Tap("X");
                show.Tap("Y");
                show.Tap("RightShoulder");
                // Each face button and RightShoulder toggles one burst colour, so one tap of each
                // turns all five on.
                Assert.True(show.Get<bool>("isGreen") && show.Get<bool>("isRed") && show.Get<bool>("isBlue") && show.Get<bool>("isYellow") && show.Get<bool>("isWhite"));

                show.Tap("A");
                show.Tap("B");
                show.Tap("X");
                show.Tap("Y");
                // A second tap on A, B, X and Y turns those four off again; white alone stays on.
                Assert.False(show.Get<bool>("isGreen") || show.Get<bool>("isRed") || show.Get<bool>("isBlue") || show.Get<bool>("isYellow"));
                Assert.True(show.Get<bool>("isWhite"));

                // With only white on, both of the shell's explosion colours are white.
                show.Tap("LeftShoulder");
                Shell shell = show.Shells.Single(s => !s.ShellDead);
                Assert.Equal(Color.White, shell.ShellExplosionColor1);
                Assert.Equal(Color.White, shell.ShellExplosionColor2);
            });
        }

        [Fact]
        public void Job09_DPadChangesTheBackdropAndItsBrightness()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Tap("DPadRight");
                // Tapping right shows the backdrop's label, whose fade value starts above 200.
                Assert.Equal(1, show.Get<int>("currentBGImage"));
                Assert.True(show.Get<float>("bgLabelFade") > 200);
                // Left twice from backdrop 1 lands on 3, so the index wraps below its lowest
                // value.
                show.Tap("DPadLeft", 2);
                Assert.Equal(3, show.Get<int>("currentBGImage"));

                float brightness = show.Get<float>("bgBrightness");
                // Holding DPadUp for 20 steps raises the brightness by at least 10; holding down
                // for 400 steps clamps it at 0.
                show.Hold("DPadUp", 20);
                Assert.True(show.Get<float>("bgBrightness") >= brightness + 10);
                show.Hold("DPadDown", 400);
                Assert.Equal(0f, show.Get<float>("bgBrightness"));
            });
        }

        [Fact]
        public void Job10_PauseMenuChangesSettingsAndEndsTheShow()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Pause();
                show.Tap("B");
                Assert.False(show.Get<bool>("isPaused"));

                show.Pause();
                show.Tap("DPadDown");
                // In the pause menu one tap down from item 1 selects item 2, the fireworks volume;
                // one left tap lowers it to 99, and the int cast drops any fraction.
                Assert.Equal(2, show.Get<int>("menuSelection"));
                show.Tap("DPadLeft");
                Assert.Equal(99, (int)show.Get<float>("fireworksVolume"));

                // Up from 2 passes 1 and wraps to 11, the last pause item; down from 11 wraps to
                // 1.
                show.Tap("DPadUp", 2);
                Assert.Equal(11, show.Get<int>("menuSelection"));
                show.Tap("DPadDown");
                Assert.Equal(1, show.Get<int>("menuSelection"));
                show.Tap("DPadUp");
                show.Tap("A");
                Assert.False(show.Get<bool>("isPaused"));
                Assert.True(show.Get<bool>("isStartMenu"));
                // Ending the show from the pause menu goes back to the main menu, where the start
                // screen's six shells are set again.
                Assert.Equal(6, show.Get<int>("numberOfFireworks"));
            });
        }

        [Fact]
        public void Job11_FullVersionRandomizesTheSliderAndTheBackdrop()
        {
            Show.Play(show =>
            {
                // Only the full version unlocks the randomizing items: four taps down reach the
                // frequency item and one more the backdrop item, each set to 1 with a right tap.
                show.FullVersion();
                show.StartTheShow();
                show.Pause();
                show.Tap("DPadDown", 4);
                show.Tap("DPadRight");
                Assert.Equal(1, (int)show.Get<float>("menuFrequencyFloat"));
                show.Tap("DPadDown");
                show.Tap("DPadRight");
                Assert.Equal(1, (int)show.Get<float>("menuBackgroundFloat"));
                show.Tap("B");

                float slider = show.Get<float>("fireworksAdjustment");
                int backdrop = show.Get<int>("currentBGImage");
                // With both set, the slider and the backdrop each change on their own within 400
                // steps.
                Assert.True(show.StepUntil(() => show.Get<float>("fireworksAdjustment") != slider, 400));
                Assert.True(show.StepUntil(() => show.Get<int>("currentBGImage") != backdrop, 400));
            });
        }

        [Fact]
        public void Job12_ExitGameQuits()
        {
            Show.Play(show =>
            {
                show.OpenMainMenu();
                // Up from item 1 wraps to item 6, the exit entry; A there sets IsExiting.
                show.Tap("DPadUp");
                Assert.False(show.IsExiting);
                show.Tap("A");
                Assert.True(show.IsExiting);
            });
        }
    }
}
