/*
 * Spawns and updates every enemy, fires their shots and rockets, and raises or resets difficulty.
 * Each Update rolls for a spawn, which is a boss when the level is a nonzero multiple of 5 and,
 * while that boss lives, small enemies from its position. It then updates each enemy, lets it
 * fire, and removes the dead. The enemies list and shotTimer stay paired by index: every add,
 * remove and clear touches both. Killing a boss can unlock ships on the player. increaseDifficulty
 * and resetEnemies change the shared chance, speed and timer fields that later spawns and shots
 * read.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Xml.Serialization;
using EasyStorage;

namespace GSS
{
    class EnemyHandler
    {
        //Handles all enemies
        Texture2D[] sprite;
        Player player;

        Rectangle screenBounds;

        public List<Enemy> enemies = new List<Enemy>();

        Random rand = new Random();

        float spawnChance = 0.8f;
        float specialSpawnChance = 10f;

        public Bullets enemyShots;
        public Bullets enemyRockets;

        /// <summary>
        /// Seconds each enemy has waited since its last shot, at the same index as the enemy in
        /// enemies.
        /// </summary>
        List<float> shotTimer = new List<float>();
        /// <summary>
        /// Cooldown in seconds that a shot timer must reach before shoot fires.
        /// </summary>
        float minShotTimer = 5f;
        float shotSpeed = 230f;

        /// <summary>
        /// Percent chances: each roll below draws 0.0 to 99.9 in steps of 0.1 and compares with
        /// these.
        /// </summary>
        float shotChance = 10f;

        bool bossSpawn = false;
        bool bossDead = false;

        /// <summary>
        /// Starts at (-100,-100), off-screen. While a boss lives it tracks the boss so minions
        /// spawn there.
        /// </summary>
        Vector2 bossPos;
        Vector2 enemyVel;

        PointsHandler points;

        //Difficulty variables
        float additionalSpeed = 0f;
        float rotateSpeed = 0.3f;

        /// <summary>
        /// The sprite array is indexed by enemy kind: 0 basic, 1 ship, 2 rocket carrier, 3 boss.
        /// </summary>
        public EnemyHandler(Texture2D[] sprite, Texture2D[] bullets, Player player, Rectangle screenBounds, PointsHandler points)
        {
            this.sprite = sprite;
            this.player = player;
            this.screenBounds = screenBounds;
            this.points = points;

            bossPos = new Vector2(-100, -100);

            enemyShots = new Bullets(bullets[0], Color.Violet, screenBounds, new Rectangle(0, 0, 13, 7), 1, false);
            enemyRockets = new Bullets(bullets[1], Color.White, screenBounds, new Rectangle(0, 0, 60, 21), 3, true);
        }

        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;

            foreach (Enemy e in enemies)
                e.updateScreenBounds(screenBounds);
        }

        /// <summary>
        /// Fires only when the player is alive and this enemy's timer has reached the cooldown.
        /// Rockets use size 0.5 and the player's bullet size is used for plain shots. Both launch
        /// from the enemy's position, heading and velocity.
        /// </summary>
        void shoot(int i, bool rocket)
        {
            if (!player.dead)
            {
                if (shotTimer[i] >= minShotTimer)
                {
                    if(rocket)
                        enemyRockets.shoot(enemies[i].enemySprite._position, enemies[i].enemySprite.directionalVelocity, enemies[i].enemySprite._rotation, shotSpeed, 0.5f, enemies[i].enemySprite._velocity, false);
                    else
                        enemyShots.shoot(enemies[i].enemySprite._position, enemies[i].enemySprite.directionalVelocity, enemies[i].enemySprite._rotation, shotSpeed, player.bulletSize, enemies[i].enemySprite._velocity, false);

                    shotTimer[i] = 0;
                }
            }
        }

        public void increaseDifficulty()
        {
            // Clearing bossDead lets the boss check in Update fire again at the next multiple of
            // 5.
            bossPos = new Vector2(-100, -100);

            if (bossDead)
                bossDead = false;

            spawnChance += 0.1f;
            specialSpawnChance++;

            // Each value creeps toward a cap. Shot speed goes from 230 to 400 in 17 calls and
            // extra speed from 0 to 50 in 5 calls. Rotation goes 0.3, 0.5, 0.7, 0.9, 1.1 and then
            // stops, and only after level 3. Spawn chances have no cap.
            if (minShotTimer > 3)
                minShotTimer -= 0.05f;
            if (shotSpeed < 400)
                shotSpeed += 10;
            if (shotChance < 20)
                shotChance++;
            if (additionalSpeed < 50)
                additionalSpeed += 10;
            if(player.level > 3 && rotateSpeed < 1)
                rotateSpeed += 0.2f;
        }

        //Reset enemies and variables to their original values
        public void resetEnemies()
        {
            foreach (Enemy e in enemies)
                e.enemySpeed = 150;

            spawnChance = 0.8f;

            minShotTimer = 5f;
            shotSpeed = 230;
            shotChance = 10;

            rotateSpeed = 0.3f;
            additionalSpeed = 0;

            // shotTimer is cleared with enemies, so the two lists line up index for index.
            enemies.Clear();
            shotTimer.Clear();

            enemyShots.bullets.Clear();
            enemyRockets.bullets.Clear();

            bossSpawn = false;
            bossDead = false;

            bossPos = new Vector2(-100, -100);
        }

        //Generates random position
        Vector2 randomPosition(int lowerBound, int upperBound)
        {
            // Picks an edge: 1 left, 2 top, 3 bottom, 4 right.
            int random = rand.Next(1, 5);

            // The boss call passes -300, which limits it to the bottom or right edge, 300 pixels
            // past the screen.
            if (lowerBound == -300)
                random = rand.Next(3, 5);

            Vector2 position = Vector2.Zero;

            switch (random)
            {
                case 1:
                    //left
                    position = new Vector2(lowerBound, rand.Next(lowerBound * 2, screenBounds.Height + upperBound));
                    break;
                case 2:
                    //up
                    position = new Vector2(rand.Next(lowerBound * 2 - upperBound, screenBounds.Width + upperBound), lowerBound);
                    break;
                case 3:
                    //down
                    position = new Vector2(rand.Next(lowerBound, screenBounds.Width + upperBound), screenBounds.Height + upperBound);
                    break;
                case 4:
                    //right
                    position = new Vector2(screenBounds.Width + upperBound, rand.Next(lowerBound, screenBounds.Height + upperBound));
                    break;

            }

            return position;
        }

        //Spawns enemies
        private void spawnEnemies(int spawn, Vector2 position)
        {
            //Randomly (or when spawn selection is active) spawns specific enemies with unique characteristics
            Texture2D e = sprite[0];
            Rectangle startSprite = new Rectangle(0, 0, 45, 40);

            bool accelerate = true;
            int enemyType = 0;

            bool spawned = false;

            float scale = 1;
            int spriteCount = 1;
            int health = 10;

            float enemySpeed = 120 + additionalSpeed;

            Vector2 pos = position;
            //Initial velocity, its direction is used by ship like enemies
            Vector2 enemyVelocity = new Vector2(1, 1);

            // Any forced kind skips the spawn roll. With spawnChance 0.8, rolls 0.0 to 0.8 pass,
            // which is 9 of 1000 calls.
            if (rand.Next(0, 1000) / 10f <= spawnChance || spawn != -1)
            {
                // Marking a forced basic enemy as spawned makes every special check below skip it.
                if (spawn == 0)
                    spawned = true;

                if (player.level > 1 && !spawned)
                {
                    if ((rand.Next(0, 1000) / 10f <= specialSpawnChance && spawn == -1) || spawn == 1)
                    {
                        // Non-accelerating enemies are the ones Update lets fire regular shots.
                        accelerate = false;
                        enemySpeed = 300f + (additionalSpeed * 1.5f);
                        spawned = true;
                    }
                }

                if (player.level > 2 && !spawned)
                {
                    if ((rand.Next(0, 1000) / 10f <= specialSpawnChance && spawn == -1) || spawn == 2)
                    {
                        e = sprite[1];
                        enemyType = 1;
                        startSprite.Width = 92;
                        startSprite.Height = 139;
                        scale = 0.65f;
                        spriteCount = 3;
                        health = 2;
                        enemySpeed = 350 + (additionalSpeed * 2);

                        // A forced ship keeps the passed position, which is the boss position.
                        // Otherwise it starts up to 100 past a random edge.
                        pos = spawn == 2 ? pos : randomPosition(-100, 100);

                        //Ship like enemy position is relative to player position, such that the enemy will aim towards the player
                        enemyVelocity = -pos + player.playerSprite._position;

                        spawned = true;
                    }
                }

                // The checks run in level order and the first success wins, so at level 4 or more
                // a fast enemy pre-empts a ship, which pre-empts a carrier.
                if (player.level > 3 && !spawned)
                {
                    if ((rand.Next(0, 1000) / 10f <= specialSpawnChance && spawn == -1) || spawn == 3)
                    {
                        e = sprite[2];
                        enemyType = 2;
                        startSprite.Width = 190;
                        startSprite.Height = 154;
                        scale = 0.50f;
                        spriteCount = 3;
                        health = 5;
                        enemySpeed = 80 + (additionalSpeed);

                        pos = randomPosition(-200, 200);

                        spawned = true;
                    }
                }

                //Boss spawn
                if (spawn == 4)
                {
                    bossDead = false;
                    bossSpawn = true;

                    e = sprite[3];
                    enemyType = 3;
                    startSprite.Width = 338;
                    startSprite.Height = 215;
                    scale = 1.0f;
                    spriteCount = 3;
                    health = 50;
                    enemySpeed = 40 + (additionalSpeed);

                    pos = randomPosition(-300, 300);
                }

                // Passing a positive lower and negative upper bound yields a point just inside the
                // screen edges, used as the enemy's destination.
                Vector2 destination = randomPosition(60, -60);

                Enemy enemy = new Enemy(e, pos, destination, health, enemySpeed, rotateSpeed, enemyVelocity, scale, accelerate, enemyType, player, screenBounds, startSprite, spriteCount);

                enemies.Add(enemy);

                // A new enemy's timer starts at 0, so it must wait the full cooldown before its
                // first shot.
                shotTimer.Add(0);
            }
        }

        public void Update(GameTime gameTime)
        {
            enemyShots.Update(gameTime, Vector2.Zero);
            // Rockets receive the player's position while plain shots get a zero vector.
            enemyRockets.Update(gameTime, player.playerSprite._position);

            // spawn
            if (!player.dead)
            {
                //Spawn a boss if at a multiple of 5
                if (player.level != 0 && player.level % 5 == 0 && !bossSpawn && !bossDead)
                {
                        spawnEnemies(4, randomPosition(-30, 80));
                }
                else
                {
                    if (bossSpawn && !bossDead)
                    {
                        // While the boss lives, regular spawns stop. 7 of 1000 frames add a basic
                        // enemy at the boss, and otherwise 6 of 1000 add a ship there.
                        if (rand.Next(0, 1000) / 10f <= 0.6f)
                            spawnEnemies(0, bossPos);
                        else if (rand.Next(0, 1000) / 10f <= 0.5f)
                            spawnEnemies(2, bossPos);
                    }
                    else
                        spawnEnemies(-1, randomPosition(-30, 80));
                }
            }

            for (int i = 0; i < enemies.Count; i++)
            {
                enemies[i].Update(gameTime);

                //Enemy position
                if (enemies[i].enemyType == 2)
                    enemyVel = enemies[i].enemySprite.directionalVelocity;

                if (!enemies[i].isAccelerating)
                {
                    // The cooldown runs in real time; the roll only decides when a ready enemy
                    // fires.
                    shotTimer[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    // With shotChance 10, rolls up to 20.0 pass, about 20% of frames.
                    if (rand.Next(0, 1000) / 10f <= shotChance * 2)
                        shoot(i, false);
                }

                // Above level 3, basic enemies (roll up to half of shotChance) fire shots and
                // carriers (up to the full shotChance) fire rockets. Ships and the boss do not.
                if (player.level > 2 && enemies[i].enemyType != 1 && enemies[i].enemyType != 3)
                {
                    if (rand.Next(0, 1000) / 10f <= shotChance * (enemies[i].enemyType == 2 ? 1 : 0.5f))
                    {
                        if (enemies[i].enemyType == 2)
                            shoot(i, true);
                        else
                            shoot(i, false);
                        // If the cooldown had not elapsed, the timer gains a second frame's time
                        // here, so it can advance twice in one frame.
                        shotTimer[i] += (float)gameTime.ElapsedGameTime.TotalSeconds;
                    }
                }

                //Kill enemy and unlock ships
                if (enemies[i].dead)
                {
                    if (enemies[i].enemyType == 3)
                    {
                        bossDead = true;
                        bossSpawn = false;
                        //Unlock ships
                        try
                        {
                            // The first boss kill unlocks ship slot (1,0).
                            if (player.getLocked(1, 0))
                            {
                                player.setLocked(1, 0, false);
                                points.newPoints(player.playerSprite._position, "NEW SHIP UNLOCKED", 2);
                                Sound.playUnlockShip();
                            }

                            if (player.level >= 10)
                            {
                                if (player.getLocked(1, 6))
                                {
                                    bool unlock = true;

                                    // The last entry of player.data.locked is not checked. Ship
                                    // (1,6) unlocks only when every other entry is already
                                    // unlocked and the level is at least 10.
                                    for (int j = 0; j < player.data.locked.Length - 1; j++)
                                    {
                                        if (player.data.locked[j])
                                            unlock = false;
                                    }

                                    if (unlock)
                                    {
                                        player.setLocked(1, 6, false);
                                        points.newPoints(player.playerSprite._position, "NEW SHIP UNLOCKED", 2);
                                        Sound.playUnlockShip();
                                    }
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The next enemy slides into index i, so the loop steps back to update it this
                    // frame; its shot timer goes too, so the lists stay paired.
                    enemies.RemoveAt(i);
                    shotTimer.RemoveAt(i);
                    i--;
                    continue;
                }

                //Boss position, used for even more enemy spawn
                if (enemies[i].enemyType == 3)
                    bossPos = enemies[i].enemySprite._position;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            // Bullets are submitted before the enemies.
            enemyShots.Draw(spriteBatch);
            enemyRockets.Draw(spriteBatch);

            foreach (Enemy e in enemies)
            {
                // Dead enemies are removed in Update, so this check matters only if Draw runs
                // between a death and the next Update.
                if (!e.dead)
                    e.Draw(spriteBatch);
            }
        }
    }
}
