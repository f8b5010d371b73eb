/*
 * Plays the splash, the automatic and slider-driven launches, and the pause and quit paths, and
 * checks them through the game's private fields and its shell array. Time is counted in the
 * harness's 5 ms updates, and the pad-loss test detaches the virtual joystick through SDL's own
 * export.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using _4thOfJuly;
using Microsoft.Xna.Framework;
using Xunit;

namespace Fireworks.Tests
{
    /// <summary>
    /// The rules of the splash, the launches and the show's pausing and quitting.
    /// </summary>
    public class ShowRuleTests
    {
        /// <summary>
        /// Matches SDL_JoystickDetachVirtual, which takes the virtual device's index and returns 0
        /// on success.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate int DetachFunction(int deviceIndex);

        [Fact]
        public void SplashEndsOnItsOwnAfterNineSecondsWithNoShellFired()
        {
            Show.Play(show =>
            {
                // 1750 updates of 5 ms make 8.75 s, still splash with every shell dead; 60 more
                // make 9.05 s, by which time the random show runs on the start screen.
                show.Step(1750);
                Assert.Equal("splashDALTETEC", show.Get<string>("gameMode"));
                Assert.All(show.Shells, shell => Assert.True(shell.ShellDead));
                show.Step(60);
                Assert.Equal("randomShow", show.Get<string>("gameMode"));
                Assert.True(show.Get<bool>("isStartScreen"));
            });
        }

        [Fact]
        public void AutomaticShellRisesSlowsAndBurstsAtTheTopOfItsArc()
        {
            Show.Play(show =>
            {
                show.SkipSplash();
                Assert.True(show.StepUntil(() => show.Shells.Any(s => !s.ShellDead), 2000));
                Shell shell = show.Shells.First(s => !s.ShellDead);
                // Screen Y grows downward, so the top of the arc is the smallest Y seen.
                float start = shell.ShellBody.Position.Y;
                float top = start;
                Vector2 last = shell.ShellBody.Position;
                while (!shell.ShellDead)
                {
                    last = shell.ShellBody.Position;
                    top = Math.Min(top, last.Y);
                    show.Step(1);
                }
                // The shell must climb 100 to 600 pixels and burst within 30 pixels below its top,
                // after which it is parked off screen at (-100, -100).
                Assert.InRange(start - top, 100f, 600f);
                Assert.InRange(last.Y - top, 0f, 30f);
                Assert.Equal(new Vector2(-100, -100), shell.ShellBody.Position);
            });
        }

        [Fact]
        public void OnlyTheSlotsBelowTheSliderRelaunch()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Pad("trigger Right 0.2");
                // A light trigger raises the count until it reads 2, then the trigger is let go.
                Assert.True(show.StepUntil(() => show.Get<int>("numberOfFireworks") == 2, 200));
                show.Pad("trigger Right 0");
                HashSet<int> launched = new HashSet<int>();
                // Live slots are sampled every 10 updates over 2000 updates, 10 s, and only slots
                // 0 and 1 may ever appear.
                for (int i = 0; i < 2000; i += 10)
                {
                    show.Step(10);
                    launched.UnionWith(Enumerable.Range(0, 50).Where(x => !show.Shells[x].ShellDead));
                }
                Assert.Equal(new[] { 0, 1 }, launched.OrderBy(x => x));
            });
        }

        [Fact]
        public void TrialManualLaunchesTakeTheFirstDeadSlotsUpToSlotFive()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                show.Pad("stick Right 0 1");
                // Seven launches 25 updates apart leave only slots 0 to 5 live, each with a second
                // explosion texture.
                for (int i = 0; i < 7; i++)
                {
                    show.Tap("LeftShoulder");
                    show.Step(25);
                }
                int[] live = Enumerable.Range(0, 50).Where(x => !show.Shells[x].ShellDead).ToArray();
                Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, live);
                Assert.All(live, x => Assert.NotEqual("", show.Shells[x].ShellExplosionTexture2));
            });
        }

        [Fact]
        public void LosingThePadPausesTheShow()
        {
            Show.Play(show =>
            {
                // The SDL handle is read from MonoGame's Sdl type, so the detach reaches the same
                // library the game polls.
                IntPtr sdl = (IntPtr)typeof(Game).Assembly.GetType("Sdl").GetField("NativeLibrary", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).GetValue(null);
                DetachFunction detach = Marshal.GetDelegateForFunctionPointer<DetachFunction>(NativeLibrary.GetExport(sdl, "SDL_JoystickDetachVirtual"));

                show.StartTheShow();
                Assert.False(show.Get<bool>("isPaused"));
                Assert.Equal(0, detach(0));
                // Two updates give the game time to notice the lost pad.
                show.Step(2);
                Assert.True(show.Get<bool>("isPaused"));
            });
        }

        [Fact]
        public void EscapeAndBackOnTheStartScreenQuit()
        {
            Show.Play(show =>
            {
                show.StartTheShow();
                Assert.False(show.IsExiting);
                show.PressEscape();
                Assert.True(show.IsExiting);
            });
            // A second game checks Back on the start screen, reached by skipping the splash.
            Show.Play(show =>
            {
                show.SkipSplash();
                show.Tap("Back");
                Assert.True(show.IsExiting);
            });
        }
    }
}
