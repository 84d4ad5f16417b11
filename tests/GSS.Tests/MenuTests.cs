/*
 * Drives a running game through its menus by pressing virtual pad buttons and waiting for named
 * states, then checks the settings, save and player that the menus leave behind. Each test calls
 * GameSession.Play with a lambda holding its steps. It can also pass a save folder, made by
 * WriteSave from a StoreData prepared first, or the fullVersion flag. Start always comes first,
 * and the save decides whether the game goes on to TitleSafe or MainMenu. From the main menu the
 * tests reach Options, Instructions, Playing or the end of the game. Menu objects are fetched by
 * their field names with Get, and the Sound volumes are static fields that each session reads and
 * writes.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Xunit;

namespace GSS.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Looks up a menu button of the running game by its field name; the tests read its
        /// selected flag to see where the highlight sits.
        /// </summary>
        static Button button(GameSession s, string name)
        {
            return s.Get<Button>(name);
        }

        /// <summary>
        /// The first session has no save folder at all, while the second is given one written from
        /// data, so the state after Start depends on whether a save exists.
        /// </summary>
        [Fact]
        public void StartSelectsTheSaveDeviceWritesDefaultsOrAppliesTheSave()
        {
            // No save: the defaults are written, handed to Sound, and the title-safe screen opens.
            Sound.musicVolume = Sound.effectsVolume = 0;
            // The volumes are zeroed beforehand so the checks below prove the defaults were
            // written into the static Sound fields rather than left over from an earlier test.
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("TitleSafe");
                StoreData saved = s.ReadSave();
                Assert.False(saved.titleSafeSet);
                // Compared against a fresh StoreData, so these checks follow whatever defaults its
                // constructor sets.
                Assert.Equal(new StoreData().musicVolume, saved.musicVolume);
                Assert.Equal(new StoreData().musicVolume, Sound.musicVolume);
                Assert.Equal(new StoreData().effectsVolume, Sound.effectsVolume);
            });

            // A save whose title safe is set: its settings and ship are applied, then the main menu.
            StoreData data = GameSession.SetUpSave();
            data.musicVolume = 3;
            data.effectsVolume = 4;
            data.mouseControl = false;
            data.shipType = 2;
            data.shipColour = 3;
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                Player player = s.Get<Player>("player");
                Assert.Equal(3, Sound.musicVolume);
                Assert.Equal(4, Sound.effectsVolume);
                Assert.False(player.mouseControl);
                // The save picked ship type 2 and colour 3; the player's ship rectangle for that
                // choice must be 88, 59, 44, 59.
                Assert.Equal(new Rectangle(88, 59, 44, 59), player.ship);
            }, GameSession.WriteSave(data));
        }

        [Fact]
        public void TitleSafeAreaChangesAndIsSavedSoTheNextStartSkipsIt()
        {
            // One fresh folder is shared by both sessions, so the second sees what the first
            // saved.
            string folder = GameSession.NewSaveFolder();
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("TitleSafe");
                // Two A presses and then B are enough for screenBounds to be recomputed from the
                // area, and both are checked while still on the TitleSafe screen, before Start
                // confirms.
                s.Press(PadButton.A);
                s.Press(PadButton.A);
                s.Press(PadButton.B);
                // The 3 is the decimal precision of the float comparison.
                Assert.Equal(-0.01f, s.Get<StoreData>("data").titleSafeArea, 3);
                Assert.Equal(-19, s.Get<Rectangle>("screenBounds").X);

                // Start confirms the area: the save then has titleSafeSet and the game moves on to
                // the main menu.
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                StoreData saved = s.ReadSave();
                Assert.True(saved.titleSafeSet);
                Assert.Equal(-0.01f, saved.titleSafeArea, 3);
            }, folder);

            // A second session on the same folder must go straight from Start to MainMenu,
            // skipping TitleSafe, because the saved flag is set.
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
            }, folder);
        }

        [Fact]
        public void MainMenuHighlightMovesAndOpensEntriesAndExitEndsTheGame()
        {
            // Play returns the session, which is kept so Ended can be checked after the run is
            // over.
            GameSession session = GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                s.Frame();
                Assert.True(button(s, "btnPlay").selected);

                // Down twice then up once ends on btnOptions, which fixes the top of the menu as
                // btnPlay, btnOptions, btnInstructions, one entry per press.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                Assert.True(button(s, "btnInstructions").selected);
                s.Press(PadButton.DPadUp);
                Assert.True(button(s, "btnOptions").selected);
                s.Press(PadButton.A);
                s.WaitForState("Options");
                // Five downs take the Options highlight to the entry that returns to MainMenu, the
                // same path the options test follows.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                s.WaitForState("MainMenu");

                // Play on the very first play opens the instructions.
                s.Press(PadButton.DPadUp);
                // Up from Options lands on Play; the save from SetUpSave counts as a first play,
                // so Play leads to Instructions instead of into the game.
                s.Press(PadButton.A);
                s.WaitForState("Instructions");
                // Two downs then A choose the Instructions entry that goes back to MainMenu rather
                // than the one that starts play.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                s.WaitForState("MainMenu");

                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadDown);
                Assert.True(button(s, "btnExit").selected);
                // A is set held through VirtualPad rather than pressed once, and WaitUntil allows
                // a limit of 60 for the session to report Ended.
                VirtualPad.SetButton(PadButton.A, true);
                s.WaitUntil(() => s.Ended, 60, "the game to end");
            }, GameSession.WriteSave(GameSession.SetUpSave()));
            Assert.True(session.Ended);
        }

        [Fact]
        public void InstructionsToggleControlModeAndPlayStartsAGame()
        {
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                // A on the default highlight, Play, opens Instructions because this save is a
                // first play.
                s.Press(PadButton.A);
                s.WaitForState("Instructions");
                Player player = s.Get<Player>("player");
                Assert.True(player.mouseControl);

                // The second Instructions entry toggles mouse control, so one A flips it from true
                // to false at once.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                Assert.False(player.mouseControl);
                // Back up to the first entry, whose A starts play with three lives.
                s.Press(PadButton.DPadUp);
                s.Press(PadButton.A);
                s.WaitForState("Playing");
                Assert.Equal(3, player.livesRemaining);
            }, GameSession.WriteSave(GameSession.SetUpSave()));
        }

        [Fact]
        public void OptionsChangeSettingsWithinRangeAndMainMenuSavesThem()
        {
            // Music starts at 5 and effects at 10, so one press right shows a rise for music and
            // shows effects held at its top.
            StoreData data = GameSession.SetUpSave();
            data.musicVolume = 5;
            data.effectsVolume = 10;
            data.score = 500;
            data.level = 3;
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                s.WaitForState("Options");
                Player player = s.Get<Player>("player");

                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                Assert.False(player.mouseControl);

                // Right raises music from 5 to 6.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadRight);
                Assert.Equal(6, Sound.musicVolume);

                // Effects is already at 10, so right leaves it at 10 and left then lowers it to 9.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.DPadRight);
                Assert.Equal(10, Sound.effectsVolume);
                s.Press(PadButton.DPadLeft);
                Assert.Equal(9, Sound.effectsVolume);

                // The fourth Options entry resets progress: the score drops from 500 to 0, and the
                // saved level goes to 1.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                Assert.Equal(0, s.Get<StoreData>("data").score);

                // The next ship is locked: it shows its unlock text, and leaving reverts it.
                s.Press(PadButton.RightShoulder);
                // Right shoulder steps the colour from 1 to 2, a locked ship in trial whose unlock
                // text is the full-game message; getLocked takes zero-based row and column, hence
                // the minus ones.
                Assert.Equal(2, player.shipColour);
                Assert.True(player.getLocked(player.shipType - 1, player.shipColour - 1));
                Assert.Equal("ONLY AVAILABLE IN FULL GAME", player.getUnlockString());
                // From type 1 colour 2, two left presses go back to colour 1 and then wrap to the
                // last ship of the row before, type 2 colour 7.
                s.Press(PadButton.LeftShoulder);
                s.Press(PadButton.LeftShoulder);
                Assert.Equal(2, player.shipType);
                Assert.Equal(7, player.shipColour);

                // Leaving Options through its last entry reverts the locked choice to type 1
                // colour 1.
                s.Press(PadButton.DPadDown);
                s.Press(PadButton.A);
                s.WaitForState("MainMenu");
                Assert.Equal(1, player.shipType);
                Assert.Equal(1, player.shipColour);

                // The save read on return to MainMenu holds the new mouse mode, both volumes, the
                // reset score and level, and the reverted colour.
                StoreData saved = s.ReadSave();
                Assert.False(saved.mouseControl);
                Assert.Equal(6, saved.musicVolume);
                Assert.Equal(9, saved.effectsVolume);
                Assert.Equal(0, saved.score);
                Assert.Equal(1, saved.level);
                Assert.Equal(1, saved.shipColour);
            }, GameSession.WriteSave(data));
        }

        [Fact]
        public void StartPausesPlayContinueResumesAndMainMenuLeaves()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();

                // Start pauses, and five frames later the state is still Paused, so time alone
                // does not resume play.
                s.Press(PadButton.Start);
                Assert.Equal("Paused", s.State);
                s.Frames(5);
                Assert.Equal("Paused", s.State);
                // A continues play from the pause menu.
                s.Press(PadButton.A);
                Assert.Equal("Playing", s.State);

                s.Press(PadButton.Start);
                Assert.Equal("Paused", s.State);
                // Back from the pause menu leaves to MainMenu.
                s.Press(PadButton.Back);
                Assert.Equal("MainMenu", s.State);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void TrialOffersFullGameWhichReachesSignInAndTheFullVersionShowsTheHighScore()
        {
            // Console output is captured so the Guide.ShowSignIn text can be looked for after the
            // session ends.
            StringWriter console = new StringWriter();
            TextWriter standardOut = Console.Out;
            Console.SetOut(console);
            try
            {
                GameSession.Play(s =>
                {
                    s.Press(PadButton.Start);
                    s.WaitForState("MainMenu");
                    // In the trial menu, four downs from Play reach btnFullGame.
                    for (int i = 0; i < 4; i++)
                        s.Press(PadButton.DPadDown);
                    Assert.True(button(s, "btnFullGame").selected);
                    s.Press(PadButton.A);
                    // One more frame lets the A press take effect before the lambda returns.
                    s.Frame();
                }, GameSession.WriteSave(GameSession.SetUpSave()));
            }
            finally
            {
                // Console.Out is restored in finally so that a failed assertion still ends the
                // capture.
                Console.SetOut(standardOut);
            }
            Assert.Contains("Guide.ShowSignIn", console.ToString());

            // A second session, in the full version, with a saved score of 777 that the main menu
            // data must carry.
            StoreData data = GameSession.SetUpSave();
            data.score = 777;
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                Assert.Equal(777, s.Get<StoreData>("data").score);
                // In the full version the same four downs land on btnExit, where the trial menu
                // had btnFullGame.
                for (int i = 0; i < 4; i++)
                    s.Press(PadButton.DPadDown);
                Assert.True(button(s, "btnExit").selected);
            }, GameSession.WriteSave(data), fullVersion: true);
        }
    }
}
