using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GSS
{
    /// <summary>
    /// Owns a list of shot sprites sharing one texture, frame strip and colour, and moves, steers
    /// and culls them each frame.
    /// </summary>
    class Bullets
    {
        // Handles all the bullets fired.
        public Texture2D sprite;
        public List<Sprite> bullets = new List<Sprite>();
        Rectangle screenBounds;
        Rectangle startSprite;
        int spriteCount;
        Color colour;
        public bool homing; // Whether or not bullets home towards a target (Enemy)

        public Bullets(Texture2D sprite, Color colour, Rectangle screenBounds, Rectangle startSprite, int spriteCount, bool homing)
        {
            this.sprite = sprite;
            this.startSprite = startSprite;
            this.spriteCount = spriteCount;
            this.colour = colour;
            this.homing = homing;
            updateScreenBounds(screenBounds);
        }

        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
        }

        // This creates bullets. position is player position, velocity is player velocity,
        // rotation is player rotation to shoot in the direction the player is facing,
        // shotSpeed is the shotspeed of the player, playerVelocity is the speed the player is moving to add to the bullets speed,
        // isPlayer true, because its for slowing down bullets when slowmo. isPlayer because player bullets are always faster than enemies.
        public void shoot(Vector2 position, Vector2 velocity, float rotation, float shotSpeed, float size, Vector2 playerVelocity, bool isPlayer)
        {
            int velocityDivisor;
            // Shots always get per-pixel data so they can be tested with PerPixel.
            Sprite sprite = new Sprite(this.sprite, position, velocity, size, screenBounds, startSprite, true);
            
            if (isPlayer)
                velocityDivisor = 1;
            else
                velocityDivisor = 2;

            // Enemy shots take half of the shooter's velocity and player shots all of it; e.g.
            // shotSpeed 400 at scale 2 gives 200 units along velocity plus playerVelocity/2 for an
            // enemy.
            sprite._velocity = velocity * (shotSpeed / StoreData.resolutionScale) + playerVelocity / velocityDivisor;
            sprite._rotation = rotation;
            sprite._colour = colour;

            // Extra frames are laid out to the right of the start frame on the same row of the
            // texture.
            for (int i = 1; i < spriteCount; i++)
                sprite.addSprite(new Rectangle(startSprite.X + startSprite.Width * i, startSprite.Y, startSprite.Width, startSprite.Height));

            bullets.Add(sprite);
            Sound.playShot(isPlayer);
        }

        // Homing is if the bullet has a target, in this case Enemy.
        public void Update(GameTime gameTime, Vector2 homingPos)
        {
            // Iterates backwards so RemoveAt does not skip the next bullet.
            for (int i = bullets.Count - 1; i >= 0; i--)
            {
                bullets[i].Update(gameTime);

                if (homing)
                {
                    bullets[i].timer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    Vector2 direction;

                    // Create the direction to travel in, we take a bullet position away from the enemy position to get their difference.
                    if (bullets[i].timer <= 2.0f)
                        direction = homingPos - bullets[i]._position;
                        else
                        direction = bullets[i].previousVelocity;

                    // If the bullet is on the target, or previousVelocity is still zero, the
                    // direction is zero and Normalize gives NaN.
                    direction.Normalize();
                    // Homing shots move at a fixed 250 / resolutionScale, whatever speed they were
                    // fired with.
                    bullets[i]._velocity = direction * (250.0f / StoreData.resolutionScale);
                    bullets[i].previousVelocity = bullets[i]._velocity;
                    bullets[i]._rotation = (float)Math.Atan2(bullets[i]._velocity.Y, bullets[i]._velocity.X);
                }

                // If the bullet is not on screen anymore, remove it. Save Resources.
                if (!screenBounds.Intersects(bullets[i]._transformRectangle))
                    bullets.RemoveAt(i);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Sprite sprite in bullets)
            {
                sprite.Draw(spriteBatch);
            }
        }
    }
}
