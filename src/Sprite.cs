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
    /// Holds a texture, a list of source frames cycled over time, movement, and the transform and
    /// pixel data used for rectangle and per-pixel collision.
    /// </summary>
    class Sprite
    {
        // A Sprite represents an image in the game showing a certain portion
        // of an image/texture.
        Texture2D sprite; // Source Image to be shown in the game.
        Vector2 position = Vector2.Zero; // Position in screen.
        Vector2 velocity = Vector2.Zero; // The speed to move.
        public Vector2 previousVelocity; // for homing missiles mostly.
        float rotation = 0.0f; // Rotation of image.
        public float size; // Size factor (1.0f = 100%).
        Color colour = Color.White;
        Rectangle screenBounds; // Recieves the game window bounds.
        List<Rectangle> spriteRectangle = new List<Rectangle>(); // Recieves a amount of sprites on the image.
        public int spriteWidth, spriteHeight; // Size of the sprite on the image.
        public int currentSprite = 0; // What sprite are we on?
        float spriteTime = 0.1f; // How long are the sprites are visible.
        float currentSpriteTime = 0.0f; // Summorizes the time to change the sprite.
        public float timer; // For homing missiles, how long to be homed.
        public bool isAccelerating = true;
        public bool isPlayer = false; // Spawn the player differently.
        public int hit = 5; // How much damage the players shots do.

        public Matrix spriteTransform; // Recieves the transformations for per pixel collision.
        public Color[,] colourData; // Recieves all the pixels of a image.
        Rectangle transformRectangle; // Recieves the bounds of the Sprite.
        bool perpixel;

        /// <summary>
        /// The start frame becomes frame 0 and fixes spriteWidth and spriteHeight; later frames
        /// from addSprite are expected to be the same size.
        /// </summary>
        public Sprite(Texture2D sprite, Vector2 position, Vector2 velocity, float size, Rectangle screenBounds, Rectangle startSprite, bool perpixel)
        {
		    this.position = position;
            this.sprite = sprite;
            this.velocity = velocity;
            this.perpixel = perpixel;

            // This is to resize the textures to the correct ration.
            if (sprite.Height != 13)
                this.size = size / StoreData.resolutionScale;
            else
                this.size = size;

            updateScreenBounds(screenBounds);
            spriteRectangle.Add(startSprite);

            spriteWidth = startSprite.Width;
            spriteHeight = startSprite.Height;
            
            // Pixel data is copied only when perpixel is true; PerPixel reads colourData, so it
            // must not be called on a sprite built with perpixel false.
            if (perpixel)
                colourData = TextureTo2DArray(sprite);
        }

        // This is to get all the pixel data of a texture.
        private Color[,] TextureTo2DArray(Texture2D texture)
        {
            // GetData fills row by row, so the pixel at (x, y) sits at index x + y * Width; on a 4
            // wide texture, (1, 2) is index 9.
            Color[] colors1D = new Color[texture.Width * texture.Height];
            texture.GetData(colors1D);

            Color[,] colors2D = new Color[texture.Width, texture.Height];
            for (int x = 0; x < texture.Width; x++)
                for (int y = 0; y < texture.Height; y++)
                    colors2D[x, y] = colors1D[x + y * texture.Width];

            return colors2D;
        }
        
        // Update screen resolution.
        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
        }

        #region Getters/Setters
        public Color _colour
        {
            set { colour = value; }
            get { return colour; }
        }
        public Vector2 _position
        {
            set { position = value; }
            get { return position; }
        }
        public Vector2 _velocity
        {
            set { velocity = value; }
            get { return velocity; }
        }
        public Vector2 directionalVelocity
        {
            get { return new Vector2((float)Math.Cos(_rotation), (float)Math.Sin(_rotation)); }
        }
        public float _rotation
        {
            // Keeps rotation in (-2π, 2π); the sign is kept, so -1 stays -1 and 7 becomes about
            // 0.717.
            set { rotation = value % MathHelper.TwoPi; }
            get { return rotation; }
        }
        public int _currentSprite
        {
            // Clamped to a valid frame index; with one frame any value becomes 0.
            set { currentSprite = (int)MathHelper.Clamp(value, 0, spriteRectangle.Count - 1); }
            get { return currentSprite; }
        }
        public float _spriteTime
        {
            // Negative times become 0, which advances the frame on every Update while
            // isAccelerating is true.
            set { spriteTime = MathHelper.Max(0, value); }
            get { return spriteTime; }
        }
        public Rectangle source
        {
            get { return spriteRectangle[currentSprite]; }
        }

        // This is the main rectangle of the sprite for basic collision.
        public Rectangle rectangle
        {
            // Unscaled and unrotated, with position as the top left; collision uses the
            // transformed rectangle instead.
            get { return new Rectangle((int)position.X, (int)position.Y, spriteWidth, spriteHeight); }
        }

        // This is always in the middle of the sprite. Used for per pixel collision.
        public Rectangle _transformRectangle
        {
            set { transformRectangle = value; }
            get { return transformRectangle; }
        }
        public Vector2 origin
        {
            // Integer division, so odd sizes round down: a 13 wide frame has origin X 6.
            get { return new Vector2(spriteWidth / 2, spriteHeight / 2); }
        }
        #endregion

        // Basic rectangle collision.
        public bool rectangleCollision(Rectangle collisionObject)
        {
            // Uses the rectangle computed in the last Update, so it is empty until Update has run
            // once.
            return transformRectangle.Intersects(collisionObject);
        }

        // For bullets, pickups and star sprites which have more than one.
        public void addSprite(Rectangle rect)
        {
            spriteRectangle.Add(rect);
        }
        public void clearSprites()
        {
            spriteRectangle.Clear();
        }

        /// <summary>
        /// Returns true on the first pair of overlapping opaque pixels. colourData is indexed by
        /// frame-local coordinates from 0, so this matches what is drawn only when the current
        /// frame starts at the texture's top left.
        /// </summary>
        public bool PerPixel(Matrix transformB, int widthB, int heightB, Color[,] dataB, Rectangle rect)
        {
            // Only every second pixel on each axis is tested, about a quarter of the reads, so
            // overlaps one pixel wide can be missed.
            int stepX = 2;
            
            // Build a matrix that transforms from the local coordinate system of SpriteA to that of SpriteB.
            Matrix transform = spriteTransform * Matrix.Invert(transformB);

            // Calculate vectors in the direction of the X and Y axes of the sprite, so we can step one pixel along the sprite's local axes, calculating equivalent pixels in SpriteB's coordinate system.
            Vector2 stepXVector = Vector2.TransformNormal(Vector2.UnitX, transform) * stepX;
            // The same step is used for both axes, so rows are skipped as well as columns.
            Vector2 stepYVector = Vector2.TransformNormal(Vector2.UnitY, transform) * stepX;

            // Calculate the top left corner position of sprite A in sprite B's coordinate system.
            Vector2 yPosInB = Vector2.Transform(Vector2.Zero, transform);

            // For each row of pixels in A...
            for (int yA = 0; yA < spriteHeight; yA += stepX)
            {
                // Start at the beginning of the row.
                Vector2 posInB = yPosInB;

                // For each pixel in this row...
                for (int xA = 0; xA < spriteWidth; xA += stepX)
                {
                    // Round to the nearest pixel.
                    int xB = (int)Math.Round(posInB.X);
                    int yB = (int)Math.Round(posInB.Y);

                    // Read the two pixels.
                    if (0 <= xB && xB < widthB &&  0 <= yB && yB < heightB)
                    {
                        // Assumes colourData is at least spriteWidth by spriteHeight; a frame
                        // larger than the texture would index out of range.
                        Color colourA = colourData[xA, yA];
                        Color colourB = dataB[xB, yB];

                        // Are both pixels non-transparent?
                        if (colourA.A != 0 && colourB.A != 0) return true; // Per pixel collision!
                    }

                    // Move to the next pixel in the row.
                    posInB += stepXVector;
                }

                // Move down to the next row.
                yPosInB += stepYVector;
            }

            // No intersection found.
            return false;
        }

        /// <summary>
        /// Returns the axis-aligned box around the transformed rectangle, so a rotated sprite gets
        /// a larger box than its frame.
        /// </summary>
        public static Rectangle CalculateBoundingRectangle(Rectangle rectangle, Matrix transform)
        {
            // Get all four corners in local space.
            Vector2 leftTop = new Vector2(rectangle.Left, rectangle.Top);
            Vector2 rightTop = new Vector2(rectangle.Right, rectangle.Top);
            Vector2 leftBottom = new Vector2(rectangle.Left, rectangle.Bottom);
            Vector2 rightBottom = new Vector2(rectangle.Right, rectangle.Bottom);
            
            // Transform all four corners into work space.
            Vector2.Transform(ref leftTop, ref transform, out leftTop);
            Vector2.Transform(ref rightTop, ref transform, out rightTop);
            Vector2.Transform(ref leftBottom, ref transform, out leftBottom);
            Vector2.Transform(ref rightBottom, ref transform, out rightBottom);
            
            // Find the minimum and maximum extents of the rectangle in world space.
            Vector2 min = Vector2.Min(Vector2.Min(leftTop, rightTop), Vector2.Min(leftBottom, rightBottom));
            Vector2 max = Vector2.Max(Vector2.Max(leftTop, rightTop), Vector2.Max(leftBottom, rightBottom));
            
            // Return that as a rectangle.
            return new Rectangle((int)min.X, (int)min.Y, (int)(max.X - min.X), (int)(max.Y - min.Y));
        }
        
        /// <summary>
        /// Advances the animation, moves by velocity scaled by elapsed time, then rebuilds the
        /// collision transform from the new position.
        /// </summary>
        public virtual void Update(GameTime gameTime)
        {
            // Slow down certain sprites when slow motion is active.
            StoreData.slowFactor = 1.0f;

            // If slow motion is true and the player is not this sprite, and that this sprite is on the screen, then slow it down.
            if (!isPlayer && StoreData.slowMotion && (position.X >= screenBounds.X && position.Y >= screenBounds.Y))
            StoreData.slowFactor = 0.35f;

            // Check if the sprite accelerates and if it has more sprites to get through on the image.
            if (isAccelerating)
            {
                currentSpriteTime += (float)gameTime.ElapsedGameTime.TotalSeconds * StoreData.slowFactor;

                if (currentSpriteTime >= _spriteTime)
                {
                    // Wraps to frame 0 after the last frame; clearSprites followed by Update with
                    // no frames added divides by zero here.
                    currentSprite = (currentSprite + 1) % spriteRectangle.Count;
                    // Set to zero, not reduced by spriteTime, so time beyond the threshold is
                    // dropped; frames run a little slow at low frame rates.
                    currentSpriteTime = 0.0f;
                }
            }

            position += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds * StoreData.slowFactor;
            
            // This is used for pixel collision purposes.
            spriteTransform = Matrix.CreateTranslation(new Vector3(-origin, 0.0f)) *
                              Matrix.CreateScale(size) *
                              Matrix.CreateRotationZ(rotation) *
                              Matrix.CreateTranslation(new Vector3(position, 0.0f));

            // Recieves the sprite bounds.
            transformRectangle = CalculateBoundingRectangle(new Rectangle(0, 0, spriteWidth, spriteHeight), spriteTransform);
        }

        public virtual void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(sprite, position, source, colour, rotation, origin, size, SpriteEffects.None, 0.0f);
        }
    }
}
