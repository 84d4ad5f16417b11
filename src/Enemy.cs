/*
 * Runs one enemy. Depending on its flags it either homes on the player's sprite, flies to a fixed
 * destination and then turns to face the player, or (type 1) drifts in a straight line while
 * spinning and bouncing off the screen edges. Update picks the wrapped Sprite's velocity and
 * rotation and then calls Sprite.Update to move it. Speeds are divided by
 * StoreData.resolutionScale. Within this class the dead flag is set only when a drifting enemy
 * leaves the screen, and once set it stops both Update and Draw.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GSS
{
    class Enemy
    {
        public Sprite enemySprite;
        private Player player;
        public float enemySpeed;
        public int enemyHealth;
        /// <summary>
        /// directionalVector is the unit vector toward the target, rebuilt on every Update;
        /// direction is the raw offset to the player, used only to aim an enemy that has parked.
        /// </summary>
        private Vector2 directionalVector, direction;
        private Vector2 destination;
        private Rectangle destinationRectangle;
        public bool dead = false, isAccelerating;
        public int enemyType;
        Random rand = new Random();
        float colourTimer;
        int[] randVelocity = { -1, 1 };
        private Rectangle screenBounds;
        public float rotateSpeed;
        /// <summary>
        /// Seconds since a type 1 enemy was created; until it passes 2, screenBoundaries is
        /// skipped, so neither bouncing nor the off-screen death check applies yet.
        /// </summary>
        float spawnTimer;
        int points;
        /// <summary>
        /// The frames are spriteCount cells laid side by side in one sheet row starting at
        /// startSprite; e.g. a 32-wide start cell with spriteCount 3 adds cells at X+32 and X+64.
        /// Only type 1 uses enemyVelocity, because Update never recomputes a drifting enemy's
        /// velocity.
        /// </summary>
        public Enemy(Texture2D sprite, Vector2 position, Vector2 destination, int enemyHealth, float enemySpeed, float rotateSpeed, Vector2 enemyVelocity, float size, bool isAccelerating, int enemyType, Player player, Rectangle screenBounds, Rectangle startSprite, int spriteCount)
        {
            this.screenBounds = screenBounds;
            this.player = player;
            this.destination = destination;
            this.isAccelerating = isAccelerating; //true-> spawn at edge accelerate to player, false-> move to location and stay there
            this.enemyType = enemyType; //to define customised behaviours
            this.enemyHealth = enemyHealth;
            this.enemySpeed = enemySpeed;
            this.rotateSpeed = rotateSpeed;
            enemySprite = new Sprite(sprite, position, Vector2.Zero, size, screenBounds, startSprite, true);
            for (int x = 1; x < spriteCount; x++)
                enemySprite.addSprite(new Rectangle(startSprite.X + (startSprite.Width * x), startSprite.Y, startSprite.Width, startSprite.Height));
            if (enemyType == 1)
            {
                enemyVelocity.Normalize();
                enemySprite._velocity = enemyVelocity * (enemySpeed/StoreData.resolutionScale);
                spawnTimer = 0.0F;
            }
        }
        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
            enemySprite.updateScreenBounds(screenBounds);
        }
        /// <summary>
        /// Maps type to score: 0 gives 10, 1 gives 20, 2 gives 50 and 3 gives 200. Any other type
        /// returns the last cached value, which is 0 if no known type has been scored yet.
        /// </summary>
        public int getPoints()
        {
            switch (enemyType)
            {
                case 0:
                    points = 10;
                    break;
                case 1:
                    points = 20;
                    break;
                case 2:
                    points = 50;
                    break;
                case 3:
                    points = 200;
                    break;
            }
            return points;
        }
        /// <summary>
        /// Each velocity component is flipped when the centre touches an edge while moving toward
        /// it, so an enemy in the edge band keeps heading inward. If the sprite lies
        /// entirely off-screen with its centre outside too, the enemy is marked dead.
        /// </summary>
        private void screenBoundaries()
        {
            Vector2 velocity = enemySprite._velocity;
            if (enemySprite._position.X <= screenBounds.X + (enemySprite._transformRectangle.Width / 2) && velocity.X < 0 || enemySprite._position.X >= screenBounds.Width - (enemySprite._transformRectangle.Width / 2) && velocity.X > 0)
                velocity.X *= -1;
            if (enemySprite._position.Y <= screenBounds.Y + (enemySprite._transformRectangle.Height / 2) && velocity.Y < 0 || enemySprite._position.Y >= screenBounds.Height - (enemySprite._transformRectangle.Height / 2) && velocity.Y > 0)
                velocity.Y *= -1;
            enemySprite._velocity = velocity;
            if (!screenBounds.Intersects(enemySprite._transformRectangle) && !screenBounds.Contains((int)enemySprite._position.X,(int)enemySprite._position.Y))
                dead = true;
        }
        public void Update(GameTime gameTime)
        {
            if (!dead)
            {
                // Homing enemies never set destinationRectangle, so it stays empty; the collision
                // check below stops only fixed-destination enemies, as type 1 only ever drifts.
                if (isAccelerating)
                    destination = player.playerSprite._position;
                else
                    destinationRectangle = new Rectangle((int)destination.X, (int)destination.Y, 5, 5);
                directionalVector = destination - enemySprite._position;
                // With the player dead the vector is flipped, so homing and fixed-destination
                // enemies move away from their target.
                if (player.dead)
                    directionalVector *= -1;
                directionalVector.Normalize();
                // Reaching the 5x5 destination box parks the enemy: its velocity is zeroed and
                // Atan2 keeps its nose turned toward the player.
                if (enemyType != 1 && enemySprite.rectangleCollision(destinationRectangle))
                {
                    enemySprite._velocity = Vector2.Zero;
                    direction = player.playerSprite._position - enemySprite._position;
                    enemySprite._rotation = (float)Math.Atan2(direction.Y, direction.X);
                }
                else
                {
                    if (enemyType == 1)
                    {
                        // The spin is added once per Update call and scaled by slowFactor, not by
                        // elapsed time.
                        enemySprite._rotation += rotateSpeed*StoreData.slowFactor;
                        spawnTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                        if(spawnTimer>2.0F)
                        screenBoundaries();
                    }
                    else
                    {
                        // The velocity is reset at full scaled speed on every call, so speed stays
                        // constant and the rotation follows the heading.
                        enemySprite._velocity = directionalVector * (enemySpeed / StoreData.resolutionScale);
                        enemySprite._rotation = (float)Math.Atan2(enemySprite._velocity.Y, enemySprite._velocity.X);
                    }
                }
                // A tint other than white, e.g. from a hit, is timed and cleared after 0.1
                // seconds.
                if (enemySprite._colour != Color.White)
                    colourTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (colourTimer > 0.1F)
                {
                    enemySprite._colour = Color.White;
                    colourTimer = 0;
                }
                enemySprite.Update(gameTime);
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (!dead)
                enemySprite.Draw(spriteBatch);
        }
    }
}
