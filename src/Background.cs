/*
 * Draws a scrolling space backdrop made of one of seven large background images plus a field of
 * tinted stars. The constructor builds the seven image sprites and then calls resetBackground.
 * That call rebuilds the stars, recentres the images and picks which image is shown. Update moves
 * only that image and every star, setting their velocities from the player each frame. Draw paints
 * the image first, so the stars appear on top.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GSS
{
    class Background
    {
        Rectangle screenBounds;
        Player player;

        Sprite[] background;
        int starCount;
        List<Sprite> stars = new List<Sprite>();
        /// <summary>
        /// Star tint palette; resetBackground picks one entry per star at random and then dims it.
        /// </summary>
        Color[] colours =
        {
            Color.White,
            Color.Yellow,
            Color.Wheat,
            Color.WhiteSmoke,
            Color.SlateGray,
            Color.Orange,
            Color.Purple,
            Color.DeepSkyBlue,
        };
        /// <summary>
        /// Only this one of the seven images is updated and drawn, and it is picked again on each
        /// reset.
        /// </summary>
        Sprite currentBG;

        Texture2D sprite;
        Vector2 velocity;
        Random rand = new Random();
        Rectangle startSprite;

        // A background shows a 6144x1080 portion of its image.
        // Each time the backgrounds are reset, a random one is picked for a nice change.

        public Background(Texture2D sprite, Texture2D[] bgs, Vector2 velocity, Player player, Rectangle screenBounds, Rectangle startSprite, int starCount)
        {
            this.screenBounds = screenBounds;
            this.player = player;
            this.starCount = starCount;
            this.sprite = sprite;
            this.velocity = velocity;
            this.startSprite = startSprite;
            // The loop below reads bgs[0] to bgs[6], so the texture array needs at least seven
            // entries.
            background = new Sprite[7];

            // The backgrounds are placed slightly off centre so that they keep covering the screen while they move.

            for (int i = 0; i < background.Count(); i++)
                background[i] = new Sprite(bgs[i], new Vector2(screenBounds.Width / 2 + 1024 / StoreData.resolutionScale, screenBounds.Height / 2), 
                                           velocity, 1.0f, screenBounds, new Rectangle(0, 0, 6144, 1080), false);

            resetBackground();
        }

        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
            foreach (Sprite star in stars) star.updateScreenBounds(screenBounds);

            for (int i = 0; i < background.Count(); i++)
                background[i].updateScreenBounds(screenBounds);
        }

        // This resets the backgrounds, creates new stars (random each time).
        public void resetBackground()
        {
            // Old stars are dropped first, so repeated resets keep the count at starCount instead
            // of growing it.
            stars.Clear();

            for (int i = 0; i < starCount; i++)
            {
                // The upper bound of Next is exclusive, so the size is 0.1, 0.2, 0.3 or 0.4.
                float size = rand.Next(1, 5) / 10.0f;
                stars.Add(new Sprite(sprite, new Vector2(rand.Next(screenBounds.X, screenBounds.Width), rand.Next(screenBounds.Y, screenBounds.Height)), velocity, size / StoreData.resolutionScale, screenBounds, startSprite, false));

                Color colour = colours[rand.Next(0, colours.Count())];
                // Multiplying a Color scales every channel including alpha, so a factor of 0.5
                // turns White into a half-bright, half-transparent star; the factor runs from 0.30
                // to 0.79.
                colour *= rand.Next(30, 80) / 100.0f;

                stars[stars.Count() - 1]._colour = colour;
            }

            // All seven images are recentred, not just the current one, so whichever image is
            // picked starts from the same spot.
            for (int i = 0; i < background.Count(); i++)
                background[i]._position = new Vector2(screenBounds.Width / 2 + 1024 / StoreData.resolutionScale, screenBounds.Height / 2);
            
            currentBG = background[rand.Next(0, background.Count())];
        }

        public void Update(GameTime gameTime)
        {
            currentBG.Update(gameTime);
            // The velocity is set after the image has moved, so it takes effect on the next frame.
            currentBG._velocity = player.getDirection(currentBG, 30, 5);

            int i = 0;
            foreach (Sprite star in stars)
            {
                // Counting starts at 1, so stars 5, 10, 15 and so on get a fresh size of 0.2 or
                // 0.3 every frame, which makes them twinkle.
                i++;
                star.Update(gameTime);
                
                // This gives random sizes to the stars for more effect.
                if (i % 5 == 0) 
                    star.size = rand.Next(2, 4) / 10.0f / StoreData.resolutionScale;

                // This continues the loop of the background per star.
                if (star._position.X > screenBounds.Width)
                    star._position = new Vector2(screenBounds.X,
                                                 rand.Next(screenBounds.Y, screenBounds.Height));
                // A star leaving one side reappears on the opposite edge at a random height, so
                // the field never empties.
                if (star._position.X < screenBounds.X)
                    star._position = new Vector2(screenBounds.Width,
                                                 rand.Next(screenBounds.Y, screenBounds.Height));

                star._velocity = player.getDirection(star, 60, 20);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            currentBG.Draw(spriteBatch);
            foreach (Sprite star in stars)
                star.Draw(spriteBatch);
        }
    }
}
