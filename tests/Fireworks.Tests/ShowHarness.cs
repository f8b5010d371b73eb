using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Threading;
using _4thOfJuly;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fireworks.Tests
{
    /// <summary>
    /// Runs the game as Program.Main does, with its real content and the stand-ins, on one thread
    /// for every test (SDL, OpenGL and MonoGame keep to the thread that made them), and drives it
    /// through the controller stand-in. The game's state is read from its private fields.
    /// </summary>
    public sealed class Show
    {
        private const BindingFlags AnyField = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
        private static readonly BlockingCollection<Action> work = StartGameThread();

        private readonly Game1 game;
        private readonly object platform;
        private readonly MethodInfo pumpEvents;

        private Show(Game1 game)
        {
            this.game = game;
            platform = typeof(Game).GetField("Platform", AnyField).GetValue(game);
            pumpEvents = platform.GetType().GetMethod("SdlRunLoop", AnyField);
        }

        /// <summary>
        /// Creates the game, starts it with the virtual pad attached and its window shown, hands
        /// it to the test and disposes it, all on the game thread. The game is left in trial.
        /// </summary>
        public static void Play(Action<Show> test)
        {
            ExceptionDispatchInfo failure = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                work.Add(() =>
                {
                    try
                    {
                        using (Game1 game = new Game1())
                        {
                            Assert.True(VirtualPad.Attach(TimeSpan.FromSeconds(10)));
                            game.RunOneFrame();
                            Show show = new Show(game);
                            show.ShowWindow();
                            show.Step(1);
                            try
                            {
                                test(show);
                            }
                            finally
                            {
                                // MonoGame's sound buffers delete their OpenAL ids when they are
                                // finalized, on whatever device is open then. Disposed here, while
                                // this game's device is open, they cannot later delete the same ids
                                // from the sounds of another test's game.
                                show.Get<WaveBank>("waveBank").Dispose();
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        failure = ExceptionDispatchInfo.Capture(exception);
                    }
                    finally
                    {
                        SetTrial(true);
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (failure != null)
            {
                failure.Throw();
            }
        }

        private static BlockingCollection<Action> StartGameThread()
        {
            BlockingCollection<Action> queue = new BlockingCollection<Action>();
            Thread thread = new Thread(() =>
            {
                foreach (Action action in queue.GetConsumingEnumerable())
                {
                    action();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return queue;
        }

        /// <summary>
        /// Flips the gamer-services stand-in's purchase check; only tests may do so.
        /// </summary>
        private static void SetTrial(bool trial)
        {
            typeof(Guide).GetField("isTrialMode", AnyField).SetValue(null, trial);
        }

        private void ShowWindow()
        {
            Type window = typeof(Game).Assembly.GetType("Sdl+Window");
            ((Delegate)window.GetField("Show", AnyField).GetValue(null)).DynamicInvoke(game.Window.Handle);
        }

        /// <summary>
        /// Runs the game's loop, as MonoGame's platform does, for the given number of 5 ms updates,
        /// one update a pass: the elapsed time is reset first, so that no pass catches up on time
        /// the test took.
        /// </summary>
        public void Step(int updates)
        {
            for (int i = 0; i < updates; i++)
            {
                pumpEvents.Invoke(platform, null);
                game.ResetElapsedTime();
                game.Tick();
            }
        }

        /// <summary>
        /// Steps until the condition holds; false if it still does not after the given updates.
        /// </summary>
        public bool StepUntil(Func<bool> condition, int updates)
        {
            for (int i = 0; !condition(); i++)
            {
                if (i == updates)
                {
                    return false;
                }
                Step(1);
            }
            return true;
        }

        public void Pad(string command)
        {
            Assert.True(VirtualPad.Execute(command), command);
        }

        public void Tap(string button)
        {
            Pad("press " + button);
            Step(1);
            Pad("release " + button);
            Step(1);
        }

        public void Tap(string button, int times)
        {
            for (int i = 0; i < times; i++)
            {
                Tap(button);
            }
        }

        /// <summary>
        /// Holds the button down for the given number of updates, then lets it go.
        /// </summary>
        public void Hold(string button, int updates)
        {
            Pad("press " + button);
            Step(updates);
            Pad("release " + button);
            Step(1);
        }

        public Game1 Game
        {
            get { return game; }
        }

        public T Get<T>(string field)
        {
            return (T)typeof(Game1).GetField(field, AnyField).GetValue(game);
        }

        public Shell[] Shells
        {
            get { return Get<Shell[]>("shells"); }
        }

        public bool IsExiting
        {
            get { return (int)platform.GetType().GetField("_isExiting", AnyField).GetValue(platform) > 0; }
        }

        /// <summary>
        /// Holds the Escape key on the keyboard for one update, through MonoGame's key list.
        /// </summary>
        public void PressEscape()
        {
            System.Collections.Generic.List<Keys> keys = (System.Collections.Generic.List<Keys>)platform.GetType().GetField("_keys", AnyField).GetValue(platform);
            keys.Add(Keys.Escape);
            Step(1);
            keys.Remove(Keys.Escape);
        }

        private delegate void AudioDeviceFunction(IntPtr device);

        /// <summary>
        /// Stops OpenAL's mixing, so that a sound that starts keeps playing for the rest of the
        /// test and only the game's own stops end it; each game opens its own device, so the next
        /// test mixes again.
        /// </summary>
        public void HoldAudio()
        {
            string openAL = null;
            foreach (string line in File.ReadLines("/proc/self/maps"))
            {
                if (line.Contains("libopenal"))
                {
                    openAL = line.Substring(line.IndexOf('/'));
                }
            }
            Type controller = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Audio.OpenALSoundController");
            IntPtr device = (IntPtr)controller.GetField("_device", AnyField).GetValue(controller.GetField("_instance", AnyField).GetValue(null));
            IntPtr pause = NativeLibrary.GetExport(NativeLibrary.Load(openAL), "alcDevicePauseSOFT");
            Marshal.GetDelegateForFunctionPointer<AudioDeviceFunction>(pause)(device);
        }

        public void FullVersion()
        {
            SetTrial(false);
            Step(1);
        }

        public void Trial()
        {
            SetTrial(true);
            Step(1);
        }

        public void SkipSplash()
        {
            Tap("A");
        }

        public void OpenMainMenu()
        {
            SkipSplash();
            Tap("Start");
        }

        public void StartTheShow()
        {
            OpenMainMenu();
            Tap("A");
        }

        public void Pause()
        {
            Tap("Start");
            Assert.True(Get<bool>("isPaused"));
        }
    }
}
