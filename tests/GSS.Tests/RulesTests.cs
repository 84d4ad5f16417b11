/*
 * Checks the rules of the game directly on the objects of a running session. These rules cover
 * ship powers and their resets, how long pickups stay active, when collecting unlocks ships, enemy
 * difficulty caps, the level-ten boss unlock, enemy drift, the shield and piercing shots in
 * collisions, and the save round trip. Each test gets live objects with Get and calls their
 * methods itself. It reads or writes private fields by name through GameSession.Get and Set, or
 * calls them by reflection. Steps that build enemies or shots and run the collision pass are
 * wrapped in OnGameThread. The two GameTime values feed the Update calls the tests make.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EasyStorage;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace GSS.Tests
{
    /// <summary>
    /// The rules the jobs rest on, checked on the objects of a running game.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// A GameTime with zero elapsed time, for Update calls that should not advance anything in
        /// time.
        /// </summary>
        static readonly GameTime noTime = new GameTime();
        /// <summary>
        /// One frame at 60 per second: zero total game time and an elapsed time of 1/60 of a
        /// second.
        /// </summary>
        static readonly GameTime oneFrame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

        [Fact]
        public void EachPowerAppliesOnceAndItsResetRestoresTheBaseShip()
        {
            GameSession.Play(s =>
            {
                Player p = s.Get<Player>("player");
                Func<string, float> field = name => GameSession.Get<float>(p, name);
                // A full reset first, so each power below acts on the base ship.
                p.resetPlayer(true);

                // Ammo is set to 0 so the effect of power 0 shows: it sets ammo to 1, freezes, and
                // lowers the shot timer to 0.15, and the pickup flag is cleared once applied.
                p.playerAmmo = 0;
                p.playerPickups[0] = true;
                p.checkPickups(0);
                Assert.Equal(("FOLLOW BULLETS", true, 1, 0.15f), (p.activePickup, p.freeze, p.playerAmmo, field("minShotTimer")));
                Assert.False(p.playerPickups[0]);

                // Power 2 adds ammo, so 1 becomes 2.
                p.playerPickups[2] = true;
                p.checkPickups(2);
                Assert.Equal(("AMMO", 2), (p.activePickup, p.playerAmmo));

                // Power 3 raises shot speed to 800; a second checkPickups call with the flag
                // already cleared restores 300, so a call on a spent pickup undoes it.
                p.playerPickups[3] = true;
                p.checkPickups(3);
                Assert.Equal(800, field("shotSpeed"));
                p.checkPickups(3);
                Assert.Equal(300, field("shotSpeed"));

                p.playerPickups[4] = true;
                p.checkPickups(4);
                Assert.Equal(0.1f, field("minShotTimer"));

                // Power 5 turns on piercing, sets shot speed to 500 and the shot timer to 0.6; the
                // second call turns piercing off and restores 300.
                p.playerPickups[5] = true;
                p.checkPickups(5);
                Assert.Equal((true, 500f, 0.6f), (p.piercing, field("shotSpeed"), field("minShotTimer")));
                p.checkPickups(5);
                Assert.Equal((false, 300f), (p.piercing, field("shotSpeed")));

                // Power 7 sets speed to 400, and power 8 turns on the shield.
                p.playerPickups[7] = true;
                p.checkPickups(7);
                Assert.Equal(400, field("playerSpeed"));
                p.playerPickups[8] = true;
                p.checkPickups(8);
                Assert.Equal(("SHIELD", true), (p.activePickup, p.shieldActive));

                // resetPlayer(false) clears every active power and sets speed and shot timer back
                // to the base 250 and 0.2.
                p.resetPlayer(false);
                Assert.Equal((null, false, false, 250f, 0.2f), (p.activePickup, p.freeze, p.shieldActive, field("playerSpeed"), field("minShotTimer")));

                // The last ship of the second row keeps its faster base on a reset.
                p.shipType = 2;
                // After changeShip and a full reset, type 2 colour 7 gets 150 ammo, speed 300 and
                // a shot timer of 0.15.
                p.shipColour = 7;
                p.changeShip();
                p.resetPlayer(true);
                Assert.Equal((150, 300f, 0.15f), (p.playerAmmo, field("playerSpeed"), field("minShotTimer")));
            });
        }

        [Fact]
        public void PickupTimesFollowTheShipAndCollectingUnlocksAtTheThresholdsInTheFullGameOnly()
        {
            GameSession.Play(s =>
            {
                Player p = s.Get<Player>("player");
                Pickups pickups = s.Get<Pickups>("pickups");
                // checkActiveFor is non-public, so it is called through reflection; it sets
                // pickups.activeFor from the current ship and the power given.
                MethodInfo checkActiveFor = typeof(Pickups).GetMethod("checkActiveFor", BindingFlags.Instance | BindingFlags.NonPublic);
                Func<int, int, int, float> activeFor = (type, colour, power) =>
                {
                    p.shipType = type;
                    p.shipColour = colour;
                    checkActiveFor.Invoke(pickups, new object[] { power });
                    return pickups.activeFor;
                };
                // Ship 1 colour 1 gives 5 for power 1 and 1 for power 2, the other ships tried
                // give 7, and type 2 colour 7 gives 2 for power 2.
                Assert.Equal(5, activeFor(1, 1, 1));
                Assert.Equal(1, activeFor(1, 1, 2));
                Assert.Equal(7, activeFor(1, 2, 1));
                Assert.Equal(7, activeFor(2, 1, 0));
                Assert.Equal(7, activeFor(2, 7, 8));
                Assert.Equal(2, activeFor(2, 7, 2));
                // The first ship is restored so the unlock checks below start from it.
                p.shipType = 1;
                p.shipColour = 1;

                // A fresh StoreData, so lock states changed earlier in the session do not carry
                // in.
                p.data = new StoreData();
                // collect resets the pickups, sets the count of one power to before, gives and
                // collects that pickup, and then runs one Update, in which the count can rise and
                // its unlock is checked.
                Action<int, int> collect = (power, before) =>
                {
                    pickups.resetPickups();
                    pickups.unlockShips[power] = before;
                    pickups.givePickup(power);
                    pickups.collected[power] = true;
                    pickups.Update(oneFrame);
                };

                // 24 plus one reaches 25, which frees row 0 column 3.
                collect(3, 24);
                Assert.Equal(25, pickups.unlockShips[3]);
                Assert.False(p.getLocked(0, 3));

                // The second row needs twice as many, and the boss beaten first.
                collect(3, 49);
                // At 50 the second row stays locked while row 1 column 0 is locked; once that is
                // freed, the same count of 49 plus one unlocks it.
                Assert.True(p.getLocked(1, 3));
                p.setLocked(1, 0, false);
                collect(3, 49);
                Assert.False(p.getLocked(1, 3));
                // Power 6 at 61 frees its ship in the first row but not in the second.
                collect(6, 60);
                Assert.False(p.getLocked(0, 6));
                Assert.True(p.getLocked(1, 6));

                // Follow bullets, speed and shield unlock nothing.
                collect(0, 30);
                // The count of power 0 stays at 30 rather than rising to 31.
                Assert.Equal(30, pickups.unlockShips[0]);
                Assert.True(p.getLocked(0, 0) == false && p.getLocked(1, 0) == false);

                // In trial mode the same collect leaves power 4 at 24 and its ship locked, so
                // counts only move in the full game.
                Guide.IsTrialMode = true;
                collect(4, 24);
                Assert.Equal(24, pickups.unlockShips[4]);
                Assert.True(p.getLocked(0, 4));
            }, fullVersion: true);
        }

        [Fact]
        public void DifficultyRisesToItsCapsAndResetsAndTheLevelTenBossNeedsEveryOtherShip()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = s.Get<Player>("player");
                EnemyHandler handler = s.Get<EnemyHandler>("enemies");
                Func<string, float> field = name => GameSession.Get<float>(handler, name);

                // Twenty steps at level 4 after a reset drive every difficulty value to its cap.
                handler.resetEnemies();
                p.level = 4;
                for (int i = 0; i < 20; i++)
                    handler.increaseDifficulty();
                // The caps are spawnChance 2.8, shotSpeed 400, shotChance 20, additionalSpeed 50
                // and rotateSpeed 1.1, with the shot timer down to 4.
                Assert.Equal(0.8f + 2, field("spawnChance"), 3);
                Assert.Equal(400, field("shotSpeed"));
                Assert.Equal(20, field("shotChance"));
                Assert.Equal(50, field("additionalSpeed"));
                Assert.Equal(1.1f, field("rotateSpeed"), 3);
                Assert.Equal(4, field("minShotTimer"), 3);

                handler.resetEnemies();
                // resetEnemies restores 0.8, 230, 10, 0, 0.3 and 5.
                Assert.Equal((0.8f, 230f, 10f, 0f, 0.3f, 5f), (field("spawnChance"), field("shotSpeed"), field("shotChance"), field("additionalSpeed"), field("rotateSpeed"), field("minShotTimer")));

                // A boss beaten at level 10 frees the last ship only when every other is free.
                for (int i = 0; i < p.data.locked.Length - 1; i++)
                    p.data.locked[i] = i == 2;
                // Every lock but the last is cleared except index 2; at level 10 the boss,
                // enemyType 3, is awaited with a limit of 5 and then marked dead.
                p.level = 10;
                s.WaitUntil(() => handler.enemies.Any(e => e.enemyType == 3), 5, "the boss");
                handler.enemies.First(e => e.enemyType == 3).dead = true;
                s.Frame();
                // With index 2 still locked, the boss win leaves the last ship, row 1 column 6,
                // locked.
                Assert.True(p.getLocked(1, 6));
                // A dead enemy takes its shot timer with it.
                Assert.Equal(handler.enemies.Count, GameSession.Get<List<float>>(handler, "shotTimer").Count);

                // With index 2 cleared, every other ship is free, so the next boss win frees the
                // last ship.
                p.data.locked[2] = false;
                handler.increaseDifficulty();
                s.WaitUntil(() => handler.enemies.Any(e => e.enemyType == 3), 5, "the boss");
                handler.enemies.First(e => e.enemyType == 3).dead = true;
                s.Frame();
                Assert.False(p.getLocked(1, 6));
            }, GameSession.WriteSave(GameSession.PlayedBefore()), fullVersion: true);
        }

        [Fact]
        public void DriftingEnemiesHeadInFromTheEdgeAndDriftPastADestination()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = s.Get<Player>("player");
                // The enemy sprite array is private and is read by its field name.
                Texture2D[] enemySprites = GameSession.Get<Texture2D[]>(s.Get<EnemyHandler>("enemies"), "sprite");
                Rectangle bounds = s.Get<Rectangle>("screenBounds");
                // drifter builds an enemy whose start and destination are the same point, facing
                // +X, with homing set by the caller.
                Func<Vector2, bool, Enemy> drifter = (at, homing) =>
                    new Enemy(enemySprites[1], at, at, 3, 350, 0, Vector2.UnitX, 0.65f, homing, 1, p, bounds, new Rectangle(0, 0, 92, 139), 2);

                s.OnGameThread(() =>
                {
                    // In the edge band after its grace time, heading inward: it keeps going in.
                    Vector2 edge = new Vector2(bounds.X + 10, bounds.Center.Y);
                    // Ten pixels inside the left edge; spawnTimer is set to 3 so that its grace
                    // time has passed.
                    Enemy inward = drifter(edge, true);
                    GameSession.Set(inward, "spawnTimer", 3f);
                    for (int i = 0; i < 10; i++)
                        inward.Update(oneFrame);
                    // Ten one-frame updates must carry it more than 40 pixels to the right,
                    // inward.
                    Assert.True(inward.enemySprite._position.X > edge.X + 40);

                    // Passing through its destination does not stop it.
                    Vector2 middle = bounds.Center.ToVector2();
                    // A non-homing enemy sitting on its destination at the centre must still move
                    // more than 40 pixels in ten frames.
                    Enemy passing = drifter(middle, false);
                    for (int i = 0; i < 10; i++)
                        passing.Update(oneFrame);
                    Assert.True(passing.enemySprite._position.X > middle.X + 40);
                });
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void TheShieldBlocksShotsForPointsAndKillsEnemiesButNotTheBossAndPiercingShotsFlyOn()
        {
            GameSession.Play(s =>
            {
                s.StartPlaying();
                Player p = s.Get<Player>("player");
                EnemyHandler handler = s.Get<EnemyHandler>("enemies");
                Collision collision = s.Get<Collision>("collision");
                Texture2D[] enemySprites = GameSession.Get<Texture2D[]>(handler, "sprite");
                Rectangle bounds = s.Get<Rectangle>("screenBounds");

                s.OnGameThread(() =>
                {
                    // The shield, one enemy shot, one rocket, a plain enemy and a boss are all
                    // placed on the player, and each is updated once with noTime before the
                    // collision pass.
                    Vector2 at = p.playerSprite._position;
                    handler.enemies.Clear();
                    p.shieldActive = true;
                    p.shieldSprite._position = at;
                    p.shieldSprite.Update(noTime);
                    p.playerSprite.Update(noTime);
                    handler.enemyShots.shoot(at, Vector2.UnitX, 0, 0, 1, Vector2.Zero, false);
                    handler.enemyRockets.shoot(at, Vector2.UnitX, 0, 0, 0.5f, Vector2.Zero, false);
                    handler.enemyShots.bullets[0].Update(noTime);
                    handler.enemyRockets.bullets[0].Update(noTime);
                    Enemy plain = new Enemy(enemySprites[0], at, at, 1, 0, 0, Vector2.One, 1, true, 0, p, bounds, new Rectangle(0, 0, 45, 40), 1);
                    Enemy boss = new Enemy(enemySprites[3], at, at, 50, 0, 0, Vector2.One, 1, true, 3, p, bounds, new Rectangle(0, 0, 338, 215), 1);
                    plain.enemySprite.Update(noTime);
                    boss.enemySprite.Update(noTime);
                    handler.enemies.Add(plain);
                    handler.enemies.Add(boss);
                    // Level 2 and a zero score, so the points from this single pass add up to a
                    // known total.
                    p.level = 2;
                    p.playerScore = 0;

                    collision.checkCollisions();

                    // With the shield up the player lives, the shot is moved off its spot, the
                    // rocket is removed, the plain enemy dies and the boss keeps all 50 health;
                    // the score is 20, made of 5, 5 and 10.
                    Assert.False(p.dead);
                    Assert.NotEqual(at, handler.enemyShots.bullets[0]._position);
                    Assert.Empty(handler.enemyRockets.bullets);
                    Assert.True(plain.dead);
                    Assert.False(boss.dead);
                    Assert.Equal(50, boss.enemyHealth);
                    Assert.Equal(5 + 5 + 10, p.playerScore);

                    // A piercing shot loses a hit on an enemy and flies on; a plain one is spent.
                    handler.enemies.Remove(plain);
                    // The player is moved 400 away with the shield off, so only the new shot
                    // touches the boss.
                    p.shieldActive = false;
                    p.playerSprite._position = at + new Vector2(400, 0);
                    p.playerSprite.Update(noTime);
                    p.piercing = true;
                    p.playerShots.bullets.Clear();
                    p.playerShots.shoot(boss.enemySprite._position, Vector2.UnitX, 0, 0, 1, Vector2.Zero, true);
                    Sprite shot = p.playerShots.bullets[0];
                    shot.Update(noTime);
                    collision.checkCollisions();
                    // With piercing, the shot's hit count drops to 4 and the boss loses one
                    // health, while the shot stays where it was.
                    Assert.Equal((4, 49), (shot.hit, boss.enemyHealth));
                    Assert.Equal(boss.enemySprite._position, shot._position);

                    // Without piercing, the next pass moves the same shot off the boss.
                    p.piercing = false;
                    collision.checkCollisions();
                    Assert.NotEqual(boss.enemySprite._position, shot._position);

                    // Two shots on one enemy in a pass score its death once.
                    Vector2 below = at + new Vector2(0, 300);
                    // A one-health enemy 300 below the player, hit by two shots in the same pass.
                    Enemy twice = new Enemy(enemySprites[0], below, below, 1, 0, 0, Vector2.One, 1, true, 0, p, bounds, new Rectangle(0, 0, 45, 40), 1);
                    twice.enemySprite.Update(noTime);
                    handler.enemies.Add(twice);
                    p.playerShots.bullets.Clear();
                    p.playerShots.shoot(below, Vector2.UnitX, 0, 0, 1, Vector2.Zero, true);
                    p.playerShots.shoot(below, Vector2.UnitX, 0, 0, 1, Vector2.Zero, true);
                    p.playerShots.bullets.ForEach(b => b.Update(noTime));
                    p.playerScore = 0;
                    collision.checkCollisions();
                    Assert.True(twice.dead);
                    // Only 10 points are added, so its death is scored once even though both shots
                    // hit.
                    Assert.Equal(10, p.playerScore);

                    // The enemies made here have no shot timers, so they leave before the game
                    // updates them.
                    handler.enemies.Clear();
                });
            }, GameSession.WriteSave(GameSession.PlayedBefore()));
        }

        [Fact]
        public void StoreDataSurvivesARoundTripAndABrokenSaveLoadsTheDefaults()
        {
            string folder = GameSession.NewSaveFolder();
            // EASYSTORAGE_FOLDER points the save device at a fresh folder, and PromptForDevice
            // followed by one Update readies it before the save.
            Environment.SetEnvironmentVariable("EASYSTORAGE_FOLDER", folder);
            SharedSaveDevice device = new SharedSaveDevice();
            device.PromptForDevice();
            device.Update(noTime);

            // Each field is set away from its default so it can be seen to survive the round trip.
            StoreData data = new StoreData();
            data.score = 4321;
            data.level = 7;
            data.locked[9] = false;
            data.unlockShips[4] = 31;
            data.titleSafeArea = 0.05f;
            data.titleSafeSet = true;
            data.musicVolume = 2;
            data.firstPlay = false;
            StoreData.SaveData(data, device);

            StoreData loaded = StoreData.LoadData(device);
            Assert.Equal((4321, 7, false, 31, 0.05f, true, 2, false), (loaded.score, loaded.level, loaded.locked[9], loaded.unlockShips[4], loaded.titleSafeArea, loaded.titleSafeSet, loaded.musicVolume, loaded.firstPlay));
            // The whole lock array is compared as well, not just index 9.
            Assert.Equal(data.locked, loaded.locked);

            // Overwriting the save with cut-off XML makes LoadData return the defaults: score 0,
            // level 1, index 9 locked and music 9.
            File.WriteAllText(Path.Combine(folder, StoreData.containerName, StoreData.fileName), "<StoreData><score>12");
            loaded = StoreData.LoadData(device);
            Assert.Equal((0, 1, true, 9), (loaded.score, loaded.level, loaded.locked[9], loaded.musicVolume));
        }
    }
}
