namespace GSS
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    /// <summary>
    /// Handles generating temporary points texts
    /// </summary>
    public class PointsHandler
    {
        private SpriteFont font;
        private List<Points> points = new List<Points>();

        /// <summary>
        /// Initializes a new instance of the <see cref="PointsHandler"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        public PointsHandler(SpriteFont font)
        {
            this.font = font;
        }

        /// <summary>
        /// Generates a new points text
        /// </summary>
        /// <param name="position">Position</param>
        /// <param name="text">Text to print</param>
        /// <param name="dissapear">Dissapear timer to print text</param>
        public void newPoints(Vector2 position, String text, float dissapear)
        {
            Points point = new Points(this.font, position, text, dissapear);
            this.points.Add(point);
        }

        /// <summary>
        /// Update game logic
        /// </summary>
        /// <param name="gameTime">Timing values</param>
        public void Update(GameTime gameTime)
        {
            // Count() is re-read because labels are removed during the loop; the label shifted
            // into slot i waits until the next update.
            for (int i = 0; i < this.points.Count(); i++)
            {
                this.points[i].Update(gameTime);
                // dissapear is a lifetime in seconds, measured by timer, which Points.Update
                // advances.
                if (this.points[i].timer > this.points[i].dissapear)
                    this.points.RemoveAt(i);
            }
        }

        /// <summary>
        /// Draw the game
        /// </summary>
        /// <param name="spriteBatch">Sprite batch to draw items</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Points point in this.points)
                point.Draw(spriteBatch);
        }
    }

    /// <summary>
    /// Individual generated points
    /// </summary>
    public class Points
    {
        private SpriteFont font;
        private Vector2 position;
        private Vector2 velocity;
        private Color colour;
        private string text;
        public float dissapear;
        public float timer;

        /// <summary>
        /// Initializes a new instance of the <see cref="Points"/> class.
        /// </summary>
        /// <param name="font">The font.</param>
        /// <param name="position">The position.</param>
        /// <param name="text">The text.</param>
        /// <param name="dissapear">The dissapear.</param>
        public Points(SpriteFont font, Vector2 position, String text, float dissapear)
        {
            this.font = font;
            this.position = position;
            this.text = text;
            this.dissapear = dissapear;
            this.colour = Color.White;
        }

        /// <summary>
        /// Update game logic
        /// </summary>
        /// <param name="gameTime">Timing values</param>
        public void Update(GameTime gameTime)
        {
            timer += (float)gameTime.ElapsedGameTime.TotalSeconds;
            // Labels rise at a fixed 60 pixels per second regardless of slow motion, so a 1 second
            // label moves 60 pixels up.
            velocity = new Vector2(0, -1) * 60;
            position += velocity * (float)gameTime.ElapsedGameTime.TotalSeconds;
        }

        /// <summary>
        /// Draw the game
        /// </summary>
        /// <param name="spriteBatch">Sprite batch to draw items</param>
        public void Draw(SpriteBatch spriteBatch)
        {
            // The text is drawn at 0.8 scale from its top left corner, not centred on the
            // position.
            spriteBatch.DrawString(this.font, text, this.position, this.colour, 0, Vector2.Zero, 0.8f, SpriteEffects.None, 0); 
        }
    }
}
