namespace GSS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Handles explosions and their animation 
    /// </summary>
    class Explosion
    {
        private EnemyHandler enemies;
        private Player player;
        private Texture2D[] sprite;
        private Rectangle screenBounds;
        private Rectangle startSprite;
        private int spriteCount;
        private float animationLength;
        public List<Sprite> explosions = new List<Sprite>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Explosion"/> class.
        /// </summary>
        /// <param name="sprite">The sprite.</param>
        /// <param name="enemies">The enemies.</param>
        /// <param name="player">The player.</param>
        /// <param name="screenBounds">The screen bounds.</param>
        /// <param name="startSprite">The start sprite.</param>
        /// <param name="spriteCount">The sprite count.</param>
        public Explosion(Texture2D[] sprite, EnemyHandler enemies, Player player, Rectangle screenBounds, Rectangle startSprite, int spriteCount)
        {
            this.screenBounds = screenBounds;
            this.sprite = sprite;
            this.enemies = enemies;
            this.player = player;
            this.spriteCount = spriteCount;
            this.startSprite = startSprite;
            this.animationLength = 1.5f;
        }

        /// <summary>
        /// Updates the screen bounds.
        /// </summary>
        /// <param name="screenBounds">The screen bounds.</param>
        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
        }

        /// <summary>
        /// Create explosion at given position, with random sprite based on the type
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="size">The size.</param>
        /// <param name="type">The type.</param>
        public void newExplosion(Vector2 position, float size, int type)
        {
            // A new Random is made per explosion; several explosions created in the same tick may
            // get the same seed and so the same sprite index.
            Random rand = new Random();
            // Any type other than 0, 1 or 2 falls through to sprite 0.
            int spriteNum = 0;
            switch (type)
            {
                case 0:
                    // Next's upper bound is exclusive, so type 0 picks one of sprites 0 to 3, type
                    // 1 always sprite 5 and type 2 always sprite 7; the sprite array must hold at
                    // least 8 textures.
                    spriteNum = rand.Next(0, 4);
                    break;
                case 1:
                    spriteNum = rand.Next(5, 6);
                    break;
                case 2:
                    spriteNum = rand.Next(7, 8);
                    break;
            }
            Sprite boom = new Sprite(this.sprite[spriteNum], position, Vector2.Zero, size, this.screenBounds, this.startSprite, false);
            // Frame 0 is the start rectangle passed to the constructor; each later frame sits one
            // frame width to the right, so with width 64 frame 3 starts at X + 192.
            for (int i = 1; i < spriteCount; i++)
                boom.addSprite(new Rectangle(this.startSprite.X + this.startSprite.Width * i, this.startSprite.Y, this.startSprite.Width, this.startSprite.Height));
            
            this.explosions.Add(boom);
        }

        /// <summary>
        /// Update game logic, removes explosion once animation length has been reached
        /// </summary>
        /// <param name="gameTime">Timing values</param>
        public void Update(GameTime gameTime)
        {
            // Count() is re-read each pass because items are removed inside the loop; the item
            // that slides into slot i after a removal is updated next.
            for (int i = 0; i < this.explosions.Count(); i++)
            {
                this.explosions[i].Update(gameTime);
                this.explosions[i].timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // Dividing by slowFactor lengthens the lifetime in slow motion, e.g. 1.5 s at
                // factor 0.5 lasts 3 s.
                if (this.explosions[i].timer > this.animationLength / StoreData.slowFactor)
                    this.explosions.RemoveAt(i--);
            }
        }

        /// <summary>
        /// Draw the game
        /// </summary>
        /// <param name="spriteBatch">Sprite batch to draw items</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Sprite boom in this.explosions)
                boom.Draw(spriteBatch);
        }
    }
}
