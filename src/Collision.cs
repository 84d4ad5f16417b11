namespace GSS
{
    using System;
    using System.Linq;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Handles collision of game objects
    /// </summary>
    class Collision
    {
        private Player player;
        private EnemyHandler enemies;
        private Pickups pickups;
        private Explosion explosions;
        private PointsHandler points;
        private ParticleEngine particles;
        private Vector2 offScreen = new Vector2(-500, -500);
        private int playerDamage = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="Collision"/> class.
        /// </summary>
        /// <param name="player">The player.</param>
        /// <param name="enemies">The enemies.</param>
        /// <param name="pickups">The pickups.</param>
        /// <param name="explosions">The explosions.</param>
        /// <param name="points">The points.</param>
        /// <param name="particles">The particles.</param>
        public Collision(Player player, EnemyHandler enemies, Pickups pickups, Explosion explosions, PointsHandler points, ParticleEngine particles)
        {
            this.player = player;
            this.enemies = enemies;
            this.pickups = pickups;
            this.explosions = explosions;
            this.points = points;
            this.particles = particles;
        }

        /// <summary>
        /// Player shot and enemy
        /// </summary>
        private void shotToEnemy() 
        {
            //check each shot
            foreach (Sprite shot in this.player.playerShots.bullets)
            {
                //for each enemy check
                foreach (Enemy enemy in this.enemies.enemies)
                {
                    //check rectangle bounds first
                    if (shot.rectangleCollision(enemy.enemySprite._transformRectangle))
                    {
                        //then pixel check
                        if (shot.PerPixel(enemy.enemySprite.spriteTransform, enemy.enemySprite.spriteWidth, enemy.enemySprite.spriteHeight, enemy.enemySprite.colourData, enemy.enemySprite._transformRectangle))
                        {
                            this.particles.newParticles(shot._position);
                            this.explosions.newExplosion(shot._position, 0.7f, 1);
                            
                            //piercing shot, dont need to remove it, just reduce its health
                            if (!this.player.piercing)
                            {
                                // Shots are not removed from their list while it is enumerated;
                                // they are moved off screen with a large upward speed so their own
                                // handler discards them later.
                                shot._position = offScreen;
                                shot._velocity = new Vector2(0, -1000);
                            }
                            else
                            {
                                // A piercing shot loses one hit per enemy it overlaps and is sent
                                // off screen once hits reach zero.
                                shot.hit--;
                                if (shot.hit <= 0)
                                {
                                    shot._position = offScreen;
                                    shot._velocity = new Vector2(0, -1000);
                                }
                            }
                            
                            //damage the enemy
                            damageEnemy(enemy, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if any enemies have collided with the player
        /// </summary>
        private void enemyAndPlayer()
        {
            //make sure player is still alive
            if (!this.player.dead)
            {
                //for each enemy
                foreach (Enemy enemy in this.enemies.enemies)
                {
                    //check rectangle bounds first
                    if (enemy.enemySprite.rectangleCollision(this.player.playerSprite._transformRectangle))
                    {
                        //then pixel check
                        if (enemy.enemySprite.PerPixel(player.playerSprite.spriteTransform, player.playerSprite.spriteWidth, player.playerSprite.spriteHeight, player.playerSprite.colourData, player.playerSprite._transformRectangle) && !player.shieldActive)
                        {
                            //player explodes and is dead, enemy is damaged
                            this.explosions.newExplosion(this.player.playerSprite._position, 1, 0);
                            this.player.dead = true;
                            damageEnemy(enemy, false);
                            Sound.playExplosion();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check for enemy to shield collision, normal enemies will die when touching shield, except enemy 3
        /// </summary>
        private void enemyAndShield()
        {
            if (!this.player.dead && this.player.shieldActive)
            {
                //for each enemy
                foreach (Enemy enemy in this.enemies.enemies)
                {
                    //check if enemy is type 3, that enemy cannot be destroyed by a shield
                    if (enemy.enemyType != 3)
                    {
                        //same as before, check against player bounds first
                        if (enemy.enemySprite.rectangleCollision(player.playerSprite._transformRectangle))
                        {
                            //then check against the shield but have to use shields collision data and bounds
                            if (enemy.enemySprite.PerPixel(player.shieldSprite.spriteTransform, player.shieldSprite.spriteWidth, player.shieldSprite.spriteHeight, player.shieldSprite.colourData, player.shieldSprite._transformRectangle))
                            {
                                //enemy damaged
                                damageEnemy(enemy, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for enemy shot and player shield collision, will destroy enemy shot blocked with shield
        /// </summary>
        private void enemyShotsAndShield()
        {
            if (!this.player.dead && this.player.shieldActive)
            {
                foreach (Sprite enemyShot in this.enemies.enemyShots.bullets)
                {
                    if (enemyShot.rectangleCollision(player.shieldSprite._transformRectangle))
                    {
                        if (enemyShot.PerPixel(player.shieldSprite.spriteTransform, player.shieldSprite.spriteWidth, player.shieldSprite.spriteHeight, player.shieldSprite.colourData, player.shieldSprite._transformRectangle))
                        {
                            points.newPoints(enemyShot._position, "+5", 1);
                            this.player.playerScore += 5;

                            //move it off screen and set its speed to be high, it will get removed
                            enemyShot._position = offScreen;
                            enemyShot._velocity = new Vector2(0, -1000);
                        }
                    }
                }
            }
        }

        private void enemyRocketsAndShield()
        {
            if (!this.player.dead && this.player.shieldActive)
            {
                // Rockets are removed by index inside the loop, so the rocket after a removed one
                // is not tested until the next frame.
                for (int i = 0; i < this.enemies.enemyRockets.bullets.Count(); i++)
                {
                    if (this.enemies.enemyRockets.bullets[i].rectangleCollision(this.player.shieldSprite._transformRectangle))
                    {
                        if (this.enemies.enemyRockets.bullets[i].PerPixel(player.shieldSprite.spriteTransform, player.shieldSprite.spriteWidth, player.shieldSprite.spriteHeight, player.shieldSprite.colourData, player.shieldSprite._transformRectangle))
                        {
                            explosions.newExplosion(this.enemies.enemyRockets.bullets[i]._position, 0.8f, 1);
                            points.newPoints(this.enemies.enemyRockets.bullets[i]._position, "+5", 1);
                            this.player.playerScore += 5;
                            Sound.playExplosion();
                            //remove the rocket
                            this.enemies.enemyRockets.bullets.RemoveAt(i);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for enemy shot and player collision, explodes player and kills them
        /// </summary>
        private void enemyShotsAndPlayer()
        {
            if (!player.dead)
            {
                foreach (Sprite enemyShot in this.enemies.enemyShots.bullets)
                {
                    if (enemyShot.rectangleCollision(player.playerSprite._transformRectangle))
                    {
                        if (enemyShot.PerPixel(player.playerSprite.spriteTransform, player.playerSprite.spriteWidth, player.playerSprite.spriteHeight, player.playerSprite.colourData, player.playerSprite._transformRectangle) && !player.shieldActive)
                        {
                            //player destroyed and killed
                            explosions.newExplosion(player.playerSprite._position, 1f, 0);
                            player.dead = true;
                            Sound.playExplosion();

                            //move shot off screen and remove it by setting speed high
                            enemyShot._position = offScreen;
                            enemyShot._velocity = new Vector2(0, -1000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for enemy rocket and player collision, explodes player and kills them
        /// </summary>
        private void enemyRocketsAndPlayer()
        {
            if (!player.dead)
            {
                foreach (Sprite enemyRocket in this.enemies.enemyRockets.bullets)
                {
                    if (enemyRocket.rectangleCollision(player.playerSprite._transformRectangle))
                    {
                        if (enemyRocket.PerPixel(player.playerSprite.spriteTransform, player.playerSprite.spriteWidth, player.playerSprite.spriteHeight, player.playerSprite.colourData, player.playerSprite._transformRectangle) && !player.shieldActive)
                        {
                            //player destroyed and killed
                            explosions.newExplosion(player.playerSprite._position, 1, 0);
                            explosions.newExplosion(enemyRocket._position, 0.8f, 1);
                            player.dead = true;
                            Sound.playExplosion();
                            
                            //move rocket off screen and remove it by setting speed high
                            enemyRocket._position = offScreen;
                            enemyRocket._velocity = new Vector2(0, -1000);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks for rocket and player shot collision, both die in explosion
        /// </summary>
        private void enemyRocketsAndPlayerShots()
        {
            //check all player shots
            foreach (Sprite shot in this.player.playerShots.bullets)
            {
                //then all enemy rockets
                for (int i = 0; i < this.enemies.enemyRockets.bullets.Count(); i++)
                {
                    //then check rectangles
                    if (shot.rectangleCollision(this.enemies.enemyRockets.bullets[i]._transformRectangle))
                    {
                        //no need to check per pixel as its expensive, just check player is not piercing
                        //move player shot off screen if not
                        if (!this.player.piercing)
                        {
                            shot._position = offScreen;
                            shot._velocity = new Vector2(0, -1000);
                        }
                        
                        //enemy destroyed, points earned
                        explosions.newExplosion(this.enemies.enemyRockets.bullets[i]._position, 0.8f, 1);
                        points.newPoints(this.enemies.enemyRockets.bullets[i]._position, "+5", 1);
                        this.player.playerScore += 5;
                        Sound.playExplosion();
                        
                        //remove the enemy rocket
                        this.enemies.enemyRockets.bullets.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Checks for enemy shots and player shot, both destroy each other
        /// </summary>
        private void enemyShotsAndPlayerShots()
        {
            //check all player shots
            foreach (Sprite shot in this.player.playerShots.bullets)
            {
                //then all enemy shots
                for (int i = 0; i < this.enemies.enemyShots.bullets.Count(); i++)
                {
                    //then check rectangles
                    if (shot.rectangleCollision(this.enemies.enemyShots.bullets[i]._transformRectangle))
                    {
                        //no need to check per pixel as its expensive, just check player is not piercing
                        //move player shot off screen if not
                        if (!this.player.piercing)
                        {
                            shot._position = offScreen;
                            shot._velocity = new Vector2(0, -1000);
                        }

                        //enemy destroyed, points earned
                        explosions.newExplosion(this.enemies.enemyShots.bullets[i]._position, 0.5f, 1);
                        points.newPoints(this.enemies.enemyShots.bullets[i]._position, "+5", 1);
                        this.player.playerScore += 5;
                        
                        //remove the enemy shot
                        this.enemies.enemyShots.bullets.RemoveAt(i);
                        i--;
                    }
                }
            }
        }

        /// <summary>
        /// Checks for player and pickups collision
        /// </summary>
        private void playerAndPickup()
        {
            if (!this.player.dead)
            {
                for (int i = 0; i < this.pickups.allPickups.Count(); i++)
                {
                    if (this.player.playerSprite.rectangleCollision(this.pickups.allPickups[i]._transformRectangle))
                    { 
                        //if pickup is spawned
                        if(this.pickups.spawned[i])
                            this.pickups.collected[i] = true;
                    }
                }
            }
        }

        /// <summary>
        /// Changes mouse colour based on collision with enemy
        /// </summary>
        private void mouseAndEnemy()
        {
            bool overEnemy = false;
            foreach (Enemy enemy in this.enemies.enemies)
            {
                if (player.mouseSprite.rectangleCollision(enemy.enemySprite._transformRectangle))
                {
                    player.mouseSprite._colour = Color.Red;
                    overEnemy = true;
                }
            }

            // White is restored only when no enemy is under the cursor; mouseAndPickups may then
            // override it with green.
            if (!overEnemy)
                player.mouseSprite._colour = Color.White;
        }

        /// <summary>
        /// Changes mouse colour based on collision with pickups
        /// </summary>
        private void mouseAndPickups()
        {
            for (int i = 0; i < this.pickups.allPickups.Count(); i++)
            {
                //only do collision detection if its visible
                if (this.pickups.spawned[i] && !this.pickups.collected[i])
                {
                    if (player.mouseSprite.rectangleCollision(this.pickups.allPickups[i]._transformRectangle))
                        player.mouseSprite._colour = Color.LimeGreen;
                }
            }
        }

        /// <summary>
        /// Damages the enemy and handles the death of the enemy
        /// </summary>
        private void damageEnemy(Enemy enemy, bool shield)
        {
            //damage enemy and visual effect
            enemy.enemyHealth -= this.playerDamage;
            // The red tint is set on every hit, lethal or not.
            enemy.enemySprite._colour = Color.Red;
            // Health can drop below zero and the enemy may be hit again in the same pass before
            // it is removed; only the first lethal hit awards points and explosions.
            if (enemy.enemyHealth <= 0 && !enemy.dead)
            {
                //enemy points checked by level multiplier
                int pointsEarned = enemy.getPoints() * player.level/2;
                enemy.dead = true;
                player.playerScore += pointsEarned;
                points.newPoints(enemy.enemySprite._position, "+" + pointsEarned, 1);
                explosions.newExplosion(enemy.enemySprite._position, checkExplosionSize(enemy), 0);

                //extra boom for final boss
                if (enemy.enemyType == 3)
                {
                    explosions.newExplosion(new Vector2(enemy.enemySprite._position.X + 30, enemy.enemySprite._position.Y + 30), checkExplosionSize(enemy), 0);
                    explosions.newExplosion(new Vector2(enemy.enemySprite._position.X - 30, enemy.enemySprite._position.Y - 30), checkExplosionSize(enemy), 0);
                    explosions.newExplosion(new Vector2(enemy.enemySprite._position.X + 50, enemy.enemySprite._position.Y), checkExplosionSize(enemy), 2);
                    explosions.newExplosion(new Vector2(enemy.enemySprite._position.X, enemy.enemySprite._position.Y + 50), checkExplosionSize(enemy), 2);
                }
                Sound.playExplosion();
            }
        }

        /// <summary>
        /// Checks the size of the explosion
        /// </summary>
        /// <param name="enemy">enemy</param>
        /// <returns>explosion size</returns>
        private float checkExplosionSize(Enemy enemy)
        {
            // Types other than 1 to 3 keep the default size of 1.
            float explosionSize = 1;
            switch (enemy.enemyType)
            {
                case 1:
                    explosionSize = 1.3f;
                    break;
                case 2:
                    explosionSize = 1.6f;
                    break;
                case 3:
                    explosionSize = 2f;
                    break;
            }
            return explosionSize;
        }

        /// <summary>
        /// Performs all the checks
        /// </summary>
        public void checkCollisions()
        {
            // Order matters: shields and player hits run before shot trades, so an enemy shot that
            // kills the player is already off screen and cannot also score +5 against a player
            // shot.
            shotToEnemy();
            enemyAndPlayer();
            enemyAndShield();
            enemyShotsAndShield();
            enemyRocketsAndShield();
            // mouseAndEnemy and mouseAndPickups are not called here and must be run elsewhere for
            // the cursor colour to change.
            playerAndPickup();
            enemyShotsAndPlayer();
            enemyShotsAndPlayerShots();
            enemyRocketsAndPlayer();
            enemyRocketsAndPlayerShots();
        }
    }
}
