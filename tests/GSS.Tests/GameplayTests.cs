/*
 * Tests that drive the real game through GameSession, one session per scenario, most of them from
 * a save written for a player who has played before. Each script steps the game frame by frame,
 * moves the virtual pad, and reads or writes the game's private fields by reflection before
 * asserting on what it sees. Timers, levels, lives and flags are often set directly so a scenario
 * reaches its point in a few frames instead of minutes. Two scenarios run two sessions back to
 * back to check what reaches the save file: once across a restart on one folder, once between the
 * full version and the trial.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Xunit;

namespace GSS.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Looked up by field name on Game1 through GameSession.Get on every call, so a renamed
        /// field fails here at run time, not at compile time.
        /// </summary>
        static Player player(GameSession s)
        {
            return s.Get<Player>("player");
        }

        static EnemyHandler enemies(GameSession s)
        {
            return s.Get<EnemyHandler>("enemies");
        }

        // Aims the right stick from the ship at a point (SDL's Y grows downward, as the screen's).
        static void aimAt(Player p, Vector2 target)
        {
            // Normalising makes both components lie in -1..1, the range SetAxis scales to the
            // stick. A target 30 px right and 40 px below gives (0.6, 0.8), which becomes axis
            // values 19660 and 26214.
            Vector2 direction = Vector2.Normalize(target - p.playerSprite._position);
            VirtualPad.SetAxis(PadAxis.RightX, direction.X);
            VirtualPad.SetAxis(PadAxis.RightY, direction.Y);
        }

        // Keeps enemies away while a test watches something else, so that no death cuts it short.
        static void framesWithoutEnemies(GameSession s, int count)
        {
            for (int i = 0; i < count; i++)
            {
                // The list is emptied before every frame, so no enemy built up during the previous
                // frame can reach the ship.
                enemies(s).enemies.Clear();
                s.Frame();
            }
        }

        static void waitWithoutEnemies(GameSession s, Func<bool> condition, string what)
        {
            // WaitUntil evaluates the condition before each frame, so the clearing also runs once
            // before the very first frame.
            s.WaitUntil(() =>
            {
                enemies(s).enemies.Clear();
                return condition();
            }, 600, what);
        }

        [Fact]
        public void SticksAndTriggersFlyAndShootAndEnemiesChaseShootAndDieScoring()
        {
            // A played-before save lets StartPlaying go Start, MainMenu, A, Playing without the
            // title-safe or instructions screens.
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = player(s);

                Vector2 start = p.playerSprite._position;
                // Full right deflection held for 20 frames; the ship must have gained more than 50
                // px in X.
                VirtualPad.SetAxis(PadAxis.LeftX, 1);
                s.Frames(20);
                Assert.True(p.playerSprite.isAccelerating);
                Assert.True(p.playerSprite._position.X > start.X + 50);

                // A left stick resting with slight drift lets the ship coast while the right
                // stick aims.
                float speed = p.playerSprite._velocity.Length();
                // The test expects a 0.05 deflection not to count as thrust, so the speed measured
                // above has to fall below 90%. RightY of -1 points up the screen, which is
                // atan2(-1, 0) = -π/2, checked to 3 decimals.
                VirtualPad.SetAxis(PadAxis.LeftX, 0.05f);
                VirtualPad.SetAxis(PadAxis.RightY, -1);
                framesWithoutEnemies(s, 10);
                Assert.Equal(-MathHelper.PiOver2, p.playerSprite._rotation, 3);
                Assert.True(p.playerSprite._velocity.Length() < speed * 0.9f);
                VirtualPad.SetAxis(PadAxis.LeftX, 0);
                VirtualPad.SetAxis(PadAxis.RightY, 0);

                // Inflate with negative amounts shrinks each side by 100, so on a 1280×720 screen
                // the enemy must lie within 100..1180 by 100..620.
                Rectangle inside = s.Get<Rectangle>("screenBounds");
                inside.Inflate(-100, -100);
                Func<Enemy, bool> inView = e => inside.Contains(e.enemySprite._position);
                s.WaitUntil(() => enemies(s).enemies.Any(inView), 3000, "an enemy in view");
                Enemy enemy = enemies(s).enemies.First(inView);
                Vector2 from = enemy.enemySprite._position;
                s.Frames(10);
                Vector2 moved = enemy.enemySprite._position - from;
                Assert.True(moved.Length() > 10);
                // A dot product above 0.9 between unit vectors means the enemy moved within about
                // 26° of the line to the ship.
                Assert.True(Vector2.Dot(Vector2.Normalize(moved), Vector2.Normalize(p.playerSprite._position - from)) > 0.9f);

                int ammo = p.playerAmmo, lowest = ammo;
                long score = p.playerScore;
                // Every other enemy is removed each frame so only this one can take the shots, and
                // the aim follows its current position. The lowest ammo is kept so that a later
                // rise in ammo cannot hide the rounds spent.
                for (int i = 0; i < 600 && !enemy.dead; i++)
                {
                    enemies(s).enemies.RemoveAll(e => e != enemy);
                    aimAt(p, enemy.enemySprite._position);
                    s.Frame();
                    lowest = Math.Min(lowest, p.playerAmmo);
                }
                // Centres the sticks and releases the triggers, so the next phase starts from
                // rest.
                VirtualPad.Release();
                Assert.True(enemy.dead);
                Assert.True(lowest < ammo);
                Assert.True(p.playerScore > score);
                Assert.NotEmpty(s.Get<Explosion>("explosions").explosions);

                // From level 3 enemies fire back once their cooldown is through.
                p.level = 3;
                // The list is the enemy handler's own, fetched by reflection; writing 5 into every
                // entry before each frame keeps each cooldown at that value until some enemy shot
                // appears.
                List<float> cooldowns = GameSession.Get<List<float>>(enemies(s), "shotTimer");
                s.WaitUntil(() =>
                {
                    for (int i = 0; i < cooldowns.Count; i++)
                        cooldowns[i] = 5;
                    return enemies(s).enemyShots.bullets.Count > 0;
                }, 3000, "an enemy shot");

                // Trigger mode: the left trigger thrusts along the heading, the right one fires.
                p.mouseControl = false;
                // The enemy fire of the previous phase may have set dead, so it is cleared before
                // checking flight again.
                p.dead = false;
                // Heading π/2 points down the screen, so thrust must raise Y by more than 30
                // within 15 frames.
                p.playerSprite._rotation = MathHelper.PiOver2;
                start = p.playerSprite._position;
                ammo = p.playerAmmo;
                enemies(s).enemyShots.bullets.Clear();
                VirtualPad.SetAxis(PadAxis.TriggerLeft, 1);
                VirtualPad.SetAxis(PadAxis.TriggerRight, 1);
                framesWithoutEnemies(s, 15);
                Assert.True(p.playerSprite._position.Y > start.Y + 30);
                Assert.True(p.playerAmmo < ammo);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void PickupsAreCollectedByTouchApplyForTheirTimeAndChainForBonus()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = player(s);
                Pickups pickups = s.Get<Pickups>("pickups");

                // Up to 3000 frames for any pickup to spawn; kind is the index of the first
                // spawned flag.
                s.WaitUntil(() => { enemies(s).enemies.Clear(); return pickups.spawned.Contains(true); }, 3000, "a pickup");
                int kind = Array.IndexOf(pickups.spawned, true);
                // Putting the ship straight onto the pickup makes the touch happen on the next
                // frame without steering.
                p.playerSprite._position = pickups.allPickups[kind]._position;
                framesWithoutEnemies(s, 2);
                Assert.True(pickups.collected[kind]);
                Assert.NotNull(p.activePickup);
                waitWithoutEnemies(s, () => !pickups.spawned[kind], "the power to end");
                Assert.Null(p.activePickup);

                // Ammo runs one second, one round a frame; each further pickup adds 5 more.
                long score = p.playerScore;
                int ammo = p.playerAmmo;
                // Expected scoring: the first pickup gives +5 and the second one, while chained,
                // +10, so the score ends at score + 15.
                pickups.givePickup(2);
                framesWithoutEnemies(s, 30);
                Assert.Equal("AMMO", p.activePickup);
                Assert.True(p.playerAmmo > ammo + 20);
                Assert.Equal(score + 5, p.playerScore);
                // 70 frames in all have passed since the first ammo pickup before the second one
                // is given.
                framesWithoutEnemies(s, 40);
                pickups.givePickup(2);
                framesWithoutEnemies(s, 3);
                Assert.Equal(score + 15, p.playerScore);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void SlowMotionTogglesAndItsBudgetRunsOut()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                // slowMotion is a static on StoreData, so its value is shared with every other
                // session in the process.
                s.Press(PadButton.A);
                Assert.True(StoreData.slowMotion);
                s.Frames(30);
                s.Press(PadButton.A);
                Assert.False(StoreData.slowMotion);
                // After 30 frames of slow motion the budget must have fallen below 29.5, and it
                // must stay exactly the same for the 10 frames with slow motion off.
                float left = s.Get<float>("slowTimer");
                Assert.True(left < 29.5f);
                s.Frames(10);
                Assert.Equal(left, s.Get<float>("slowTimer"));

                // A budget of 0.05 runs out within the 30 allowed frames; after that a further
                // press must leave slow motion off.
                GameSession.Set(s.Game1, "slowTimer", 0.05f);
                s.Press(PadButton.A);
                s.WaitUntil(() => !StoreData.slowMotion, 30, "slow motion to run out");
                s.Press(PadButton.A);
                Assert.False(StoreData.slowMotion);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void EachMinuteRaisesTheLevelWithBonusAndTheFifthBringsTheBossButTheTrialEndsAtFour()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = player(s);
                Pickups pickups = s.Get<Pickups>("pickups");
                // Read before the level rises, so that the assertions below can compare against
                // +0.1.
                float spawnChance = GameSession.Get<float>(enemies(s), "spawnChance");
                float multiplier = pickups.multiplier;
                long score = p.playerScore;

                // The wrap lands early in the next frame's step: the level still rises once.
                GameSession.Set(s.Game1, "totalTime", 59.985f);
                // Two frames: one to cross the minute, one for the test to see the result.
                s.Frames(2);
                Assert.Equal(2, p.level);
                Assert.Equal(score + 30, p.playerScore);
                Assert.Equal(multiplier + 0.1f, pickups.multiplier, 3);
                Assert.Equal(spawnChance + 0.1f, GameSession.Get<float>(enemies(s), "spawnChance"), 3);

                // Raising level 4 at the wrap must give level 5 and put an enemy of type 3 into
                // play.
                p.level = 4;
                GameSession.Set(s.Game1, "totalTime", 59.99f);
                s.Frames(2);
                Assert.Equal(5, p.level);
                Assert.Contains(enemies(s).enemies, e => e.enemyType == 3);
            }, GameSession.WriteSave(GameSession.PlayedBefore()), fullVersion: true);

            // The same wrap at level 3 in the trial must end the game within 5 frames instead of
            // raising the level.
            GameSession.Play(s =>
            {
                s.StartPlaying();
                player(s).level = 3;
                GameSession.Set(s.Game1, "totalTime", 59.99f);
                s.WaitForState("GameOver", 5);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void AHitCostsALifeThenRespawnWithShieldAndGameOverKeepsTheHighScore()
        {
            GameSession session = GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = player(s);
                // Runs on the game thread because creating a shot touches graphics. The shot
                // starts 60 px to the ship's left and moves in +X, towards the ship.
                s.OnGameThread(() => enemies(s).enemyShots.shoot(p.playerSprite._position - new Vector2(60, 0), Vector2.UnitX, 0, 300, 1, Vector2.Zero, false));
                s.WaitForState("Dead", 60);
                Assert.Equal(2, p.livesRemaining);
                // The respawn wait is allowed up to 400 frames, and the shield is checked 2 frames
                // after play resumes.
                s.WaitForState("Playing", 400);
                s.Frames(2);
                Assert.True(p.shieldActive);

                // With one life left, setting dead ends the game; the score of 250 is what the
                // high-score check must pick up.
                p.livesRemaining = 1;
                p.playerScore = 250;
                p.dead = true;
                s.WaitForState("GameOver", 5);
                s.Frame();
                Assert.True(s.Get<bool>("highscore"));
                s.WaitForState("MainMenu", 400);
            }, GameSession.WriteSave(GameSession.PlayedBefore()), fullVersion: true);
            // Read after the session has ended, so this checks what the full version actually
            // wrote to disk.
            Assert.Equal(250, session.ReadSave().score);

            // The trial keeps the high score in memory only.
            session = GameSession.Play(s =>
            {
                s.StartPlaying();
                player(s).playerScore = 250;
                player(s).livesRemaining = 1;
                player(s).dead = true;
                s.WaitForState("MainMenu", 400);
                Assert.Equal(250, s.Get<StoreData>("data").score);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
            // The trial session had 250 in memory, but the file still holds the 0 from the written
            // save.
            Assert.Equal(0, session.ReadSave().score);
        }

        [Fact]
        public void PickupsAndTheBossUnlockShipsThatStayUnlockedAfterARestart()
        {
            // Starts empty, so the first run passes through the title-safe and instructions
            // screens; the second run reuses the folder.
            string folder = GameSession.NewSaveFolder();
            GameSession.Play(s =>
            {
                // A first run, with no save yet.
                s.Press(PadButton.Start);
                s.WaitForState("TitleSafe");
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                s.Press(PadButton.A);
                s.WaitForState("Instructions");
                s.Press(PadButton.A);
                s.WaitForState("Playing");
                Player p = player(s);
                Pickups pickups = s.Get<Pickups>("pickups");
                Assert.False(p.getLocked(0, 0));

                // The unlockShips entry is set before each pickup: with 24 the test expects ship
                // (0,3) to open but not (1,3); with 49 it expects (1,3).
                pickups.unlockShips[3] = 24;
                pickups.givePickup(3);
                framesWithoutEnemies(s, 3);
                Assert.False(p.getLocked(0, 3));
                Assert.True(p.getLocked(1, 3));

                p.level = 5;
                // At level 5 the boss must appear within 5 frames; marking it dead must unlock
                // ship (1,0) on the next frame.
                s.WaitUntil(() => enemies(s).enemies.Any(e => e.enemyType == 3), 5, "the boss");
                enemies(s).enemies.First(e => e.enemyType == 3).dead = true;
                s.Frame();
                Assert.False(p.getLocked(1, 0));

                waitWithoutEnemies(s, () => !pickups.spawned[3], "the power to end");
                pickups.unlockShips[3] = 49;
                pickups.givePickup(3);
                framesWithoutEnemies(s, 3);
                Assert.False(p.getLocked(1, 3));

                // Ending by game over takes the game back to the main menu, after which the second
                // run checks that the unlocks came back from the save.
                p.livesRemaining = 1;
                p.dead = true;
                s.WaitForState("MainMenu", 400);
            }, folder, fullVersion: true);

            // Start goes straight to MainMenu here because the first run's save already holds the
            // title-safe setting.
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                Player p = player(s);
                Assert.False(p.getLocked(0, 3));
                Assert.False(p.getLocked(1, 0));
                Assert.False(p.getLocked(1, 3));
                // Ship (0,4) was never earned, so it must still be locked.
                Assert.True(p.getLocked(0, 4));
            }, folder, fullVersion: true);
        }

        [Fact]
        public void TheShipLeavesATrailWhileAcceleratingAndAHitThrowsABurst()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = player(s);
                // The engine's own list, so its count changes as the game adds and drops
                // particles.
                List<Particle> particles = s.Get<ParticleEngine>("particleEngine").particles;
                Assert.Empty(particles);

                // Thrust straight up puts the tail, and so every trail particle, below the ship,
                // with Y greater than the ship's.
                VirtualPad.SetAxis(PadAxis.LeftY, -1);
                s.Frames(10);
                Assert.NotEmpty(particles);
                Assert.All(particles, q => Assert.True(q.Position.Y > p.playerSprite._position.Y));
                VirtualPad.SetAxis(PadAxis.LeftY, 0);
                // Trail particles get a TTL of 20 to 39, so after the stick is released all of
                // them expire well within 120 frames.
                s.WaitUntil(() => particles.Count == 0, 120, "the trail to fade");

                Rectangle screen = s.Get<Rectangle>("screenBounds");
                s.WaitUntil(() => enemies(s).enemies.Any(e => screen.Contains(e.enemySprite._position)), 3000, "an enemy on screen");
                Vector2 hit = enemies(s).enemies.First(e => screen.Contains(e.enemySprite._position)).enemySprite._position;
                // A player shot placed on an enemy's position; the resulting burst adds 20
                // particles, so at least 10 must exist. Burst speeds of 1 to 5 (divided by
                // resolutionScale) keep them within 100 px of the hit this soon.
                s.OnGameThread(() => p.playerShots.shoot(hit, Vector2.UnitX, 0, 0, 1, Vector2.Zero, true));
                Assert.True(particles.Count >= 10);
                Assert.All(particles, q => Assert.True(Vector2.Distance(q.Position, hit) < 100));
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void IntroTrackPlaysOnMenusABackingTrackInPlayAndPauseMutes()
        {
            GameSession.Play(s =>
            {
                s.Press(PadButton.Start);
                s.WaitForState("MainMenu");
                // The menus play the song whose name ends in backingtrack1; in play the active
                // song must be a different one.
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.EndsWith("backingtrack1", MediaPlayer.Queue.ActiveSong.Name);

                s.Press(PadButton.A);
                s.WaitForState("Playing");
                Assert.Equal(MediaState.Playing, MediaPlayer.State);
                Assert.DoesNotContain("backingtrack1", MediaPlayer.Queue.ActiveSong.Name);

                // Start in play pauses the game, which must mute the player; A must clear the mute
                // again.
                s.Press(PadButton.Start);
                Assert.True(MediaPlayer.IsMuted);
                s.Press(PadButton.A);
                Assert.False(MediaPlayer.IsMuted);
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }
    }
}
