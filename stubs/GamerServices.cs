// Stand-in for the Xbox LIVE gamer services (Microsoft.Xna.Framework.GamerServices): sign-in,
// marketplace and the system Guide, which are not rebuilt here. The purchase check always answers
// trial; nothing in the game turns it off. Sign-in gives a local profile, never a LIVE one, and the
// marketplace sells nothing. Message boxes are written to standard output.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error
    }

    public static class GamerServicesDispatcher
    {
        public static IntPtr WindowHandle { get; set; }

        public static void Initialize(IServiceProvider serviceProvider)
        {
        }

        public static void Update()
        {
        }
    }

    public static class Guide
    {
        private static bool isTrialMode = true;

        /// <summary>
        /// The purchase check: unpaid, so always true.
        /// </summary>
        public static bool IsTrialMode
        {
            get { return isTrialMode; }
        }

        /// <summary>
        /// No guide overlay is ever drawn.
        /// </summary>
        public static bool IsVisible
        {
            get { return false; }
        }

        /// <summary>
        /// Signs a local profile in on player one. No LIVE service exists here, so the profile is
        /// not signed in to LIVE, whatever onlineOnly asks.
        /// </summary>
        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            if (paneCount > 0 && Gamer.SignedInGamers[PlayerIndex.One] == null)
            {
                Gamer.SignedInGamers.SignIn(PlayerIndex.One, new SignedInGamer());
            }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("The marketplace is not available here; the game stays in trial mode.");
        }

        /// <summary>
        /// Writes the title and the text to standard output and completes at once, with the focus
        /// button chosen.
        /// </summary>
        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(text);
            MessageBoxResult result = new MessageBoxResult(focusButton, state);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((MessageBoxResult)result).Button;
        }

        private class MessageBoxResult : IAsyncResult
        {
            private ManualResetEvent waitHandle = new ManualResetEvent(true);

            public MessageBoxResult(int button, object state)
            {
                Button = button;
                AsyncState = state;
            }

            public int Button { get; private set; }
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return waitHandle; } }
            public bool CompletedSynchronously { get { return true; } }
            public bool IsCompleted { get { return true; } }
        }
    }

    public class Gamer
    {
        private static SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamer : Gamer
    {
        /// <summary>
        /// A local profile: never signed in to LIVE.
        /// </summary>
        public bool IsSignedInToLive
        {
            get { return false; }
        }
    }

    public class SignedInGamerCollection
    {
        private Dictionary<PlayerIndex, SignedInGamer> gamers = new Dictionary<PlayerIndex, SignedInGamer>();

        /// <summary>
        /// The gamer signed in on that pad, or null.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get
            {
                SignedInGamer gamer;
                gamers.TryGetValue(index, out gamer);
                return gamer;
            }
        }

        internal void SignIn(PlayerIndex index, SignedInGamer gamer)
        {
            gamers[index] = gamer;
        }
    }
}
