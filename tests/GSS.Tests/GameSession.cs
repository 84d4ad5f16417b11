using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml.Serialization;
using GSS;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GSS.Tests
{
    /// <summary>
    /// Runs the real Game1 with game.Run() on one long-lived thread (MonoGame binds to the thread
    /// of the first game), and hands every frame to the test's script in lockstep: the game waits
    /// while the script reads its state and works the virtual pad.
    /// </summary>
    sealed class GameSession : GameComponent
    {
        static readonly BlockingCollection<Action> gameThreadWork = new BlockingCollection<Action>();

        // A finished game's window is kept from the finalizer, which would crash the next game
        // natively; its song is stopped and its graphics device disposed to free the memory.
        static readonly List<GameWindow> finishedWindows = new List<GameWindow>();

        static GameSession()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action work in gameThreadWork.GetConsumingEnumerable())
                    work();
            });
            thread.IsBackground = true;
            thread.Start();
        }

        readonly SemaphoreSlim toGame = new SemaphoreSlim(0), toScript = new SemaphoreSlim(0);
        volatile bool scriptDone, ended;
        Action onGameThread;
        Exception failure;

        public Game1 Game1 { get; private set; }
        public string SaveFolder { get; private set; }

        GameSession(Game1 game, string saveFolder) : base(game)
        {
            Game1 = game;
            SaveFolder = saveFolder;
        }

        public string SaveFile
        {
            get { return Path.Combine(SaveFolder, StoreData.containerName, StoreData.fileName); }
        }

        /// <summary>
        /// Starts a new game whose save device is saveFolder (a new empty folder when null), runs
        /// the script against it and ends the game. fullVersion stands for a bought game.
        /// </summary>
        public static GameSession Play(Action<GameSession> script, string saveFolder = null, bool fullVersion = false)
        {
            saveFolder = saveFolder ?? NewSaveFolder();
            Environment.SetEnvironmentVariable("EASYSTORAGE_FOLDER", saveFolder);
            Guide.IsTrialMode = !fullVersion;

            GameSession session = null;
            ManualResetEventSlim started = new ManualResetEventSlim(), finished = new ManualResetEventSlim();
            gameThreadWork.Add(() =>
            {
                try
                {
                    Game1 game = new Game1();
                    VirtualPad.Attach();
                    VirtualPad.Release();
                    session = new GameSession(game, saveFolder);
                    game.Components.Add(session);
                    started.Set();
                    game.Run();
                    MediaPlayer.Stop();
                    game.Content.Unload();
                    game.GraphicsDevice.Dispose();
                    finishedWindows.Add(game.Window);
                }
                catch (Exception e)
                {
                    if (session == null)
                        throw;
                    session.failure = e;
                }
                finally
                {
                    if (session != null)
                    {
                        session.ended = true;
                        session.toScript.Release();
                    }
                    started.Set();
                    finished.Set();
                }
            });

            started.Wait();
            try
            {
                session.waitForGame();
                script(session);
            }
            finally
            {
                VirtualPad.Release();
                session.scriptDone = true;
                session.toGame.Release();
                finished.Wait(TimeSpan.FromSeconds(30));
                Guide.IsTrialMode = true;
            }
            if (session.failure != null)
                throw new Exception("The game failed", session.failure);
            return session;
        }

        public static string NewSaveFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "gss-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>A new save folder holding the given data as the game's save file.</summary>
        public static string WriteSave(StoreData data)
        {
            string folder = NewSaveFolder();
            Directory.CreateDirectory(Path.Combine(folder, StoreData.containerName));
            using (FileStream stream = File.Create(Path.Combine(folder, StoreData.containerName, StoreData.fileName)))
                new XmlSerializer(typeof(StoreData)).Serialize(stream, data);
            return folder;
        }

        /// <summary>A save with the title-safe screen done, so Start opens the main menu.</summary>
        public static StoreData SetUpSave()
        {
            StoreData data = new StoreData();
            data.titleSafeSet = true;
            return data;
        }

        /// <summary>A save of a player who has played before, so Play starts a game.</summary>
        public static StoreData PlayedBefore()
        {
            StoreData data = SetUpSave();
            data.firstPlay = false;
            return data;
        }

        /// <summary>From the Start screen into a game.</summary>
        public void StartPlaying()
        {
            Press(PadButton.Start);
            WaitForState("MainMenu");
            Press(PadButton.A);
            WaitForState("Playing");
            Frame();
        }

        public StoreData ReadSave()
        {
            using (FileStream stream = File.OpenRead(SaveFile))
                return (StoreData)new XmlSerializer(typeof(StoreData)).Deserialize(stream);
        }

        public override void Update(GameTime gameTime)
        {
            if (scriptDone)
            {
                Game.Exit();
                return;
            }
            toScript.Release();
            toGame.Wait();
            if (onGameThread != null)
            {
                Action action = onGameThread;
                onGameThread = null;
                action();
            }
        }

        /// <summary>
        /// Runs an action on the game's thread before its next Update: what touches graphics
        /// (a new sprite reads its texture) must not run on the script's thread.
        /// </summary>
        public void OnGameThread(Action action)
        {
            onGameThread = action;
            Frame();
        }

        /// <summary>True once the game has stopped running (it exited or failed).</summary>
        public bool Ended
        {
            get { return ended; }
        }

        /// <summary>Lets the game run one more Update.</summary>
        public void Frame()
        {
            if (ended)
                return;
            toGame.Release();
            waitForGame();
        }

        void waitForGame()
        {
            if (!toScript.Wait(TimeSpan.FromSeconds(30)))
                throw new TimeoutException("The game stopped answering");
            if (failure != null)
                throw new Exception("The game failed", failure);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Frame();
        }

        public void WaitUntil(Func<bool> condition, int maxFrames = 600, string what = "condition")
        {
            for (int i = 0; !condition(); i++)
            {
                if (ended && i > 0 || i >= maxFrames)
                    throw new Exception("Waited in vain for " + what + "; state " + State);
                Frame();
            }
        }

        public string State
        {
            get { return Get<object>(Game1, "gameState").ToString(); }
        }

        public void WaitForState(string state, int maxFrames = 600)
        {
            WaitUntil(() => State == state, maxFrames, "state " + state);
        }

        /// <summary>Presses and releases a pad button, each seen by the game.</summary>
        public void Press(PadButton button)
        {
            Buttons seen = (Buttons)Enum.Parse(typeof(Buttons), button.ToString());
            VirtualPad.SetButton(button, true);
            WaitUntil(() => GamePad.GetState(PlayerIndex.One).IsButtonDown(seen), 60, button + " down");
            VirtualPad.SetButton(button, false);
            WaitUntil(() => GamePad.GetState(PlayerIndex.One).IsButtonUp(seen), 60, button + " up");
        }

        public T Get<T>(string field)
        {
            return Get<T>(Game1, field);
        }

        public static T Get<T>(object owner, string field)
        {
            return (T)fieldOf(owner, field).GetValue(owner);
        }

        public static void Set(object owner, string field, object value)
        {
            fieldOf(owner, field).SetValue(owner, value);
        }

        static FieldInfo fieldOf(object owner, string field)
        {
            return owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }
    }
}
