// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE sign-in, marketplace and trial),
// which has no counterpart on this machine. The game is unpaid: IsTrialMode is true, and only a
// test's own call may set it false. Nobody is signed in, and the marketplace, sign-in and message
// box calls open nothing; each says on the console that it was asked for.
using System;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Warning
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        // No guide screen ever opens here.
        public static bool IsVisible
        {
            get { return false; }
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("Guide.ShowMarketplace(" + player + "): no marketplace on this machine");
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
            Console.WriteLine("Guide.ShowSignIn(" + paneCount + ", " + onlineOnly + "): no sign-in on this machine");
        }

        public static IAsyncResult BeginShowMessageBox(string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine("Guide.BeginShowMessageBox: " + title + ": " + text);
            return null;
        }
    }

    public class Gamer
    {
        // Nobody signs in here.
        public static IEnumerable<SignedInGamer> SignedInGamers
        {
            get { return new List<SignedInGamer>(); }
        }
    }

    public class SignedInGamer : Gamer
    {
        public PlayerIndex PlayerIndex { get; }
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }
}
