/*
 * A clickable, fading button. The constructor scales its size by the stored resolution scale and
 * centres it on the given point. Update rebuilds the hit rectangle, pulses alpha while the pointer
 * rectangle overlaps it and flags a click on a fresh left press. Draw paints the texture into the
 * rectangle that Update built, so Update has to run first.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GSS
{
    class Button
    {
        Texture2D texture;

        public Rectangle rectangle;

        public Rectangle mouseRectangle;
        public Vector2 position;

        bool down = false;
        public bool clicked = false;

        public Vector2 size;

        Color colour = new Color(255, 255, 255, 255);

        public bool selected = false;

        Rectangle screenBounds;

        public Button(Texture2D texture, Rectangle screenBounds, Vector2 size, Vector2 position)
        {
            this.texture = texture;
            // Dividing by the resolution scale means a scale of 2 turns a requested 200x100 into
            // 100x50.
            this.size = new Vector2(size.X / GSS.StoreData.resolutionScale, size.Y / GSS.StoreData.resolutionScale);

            updateScreenBounds(screenBounds, position);
        }

        public void updateScreenBounds(Rectangle screenBounds, Vector2 position)
        {
            this.screenBounds = screenBounds;
            // Stored position is the top-left corner: a centre of (400,300) with size 100x50 gives
            // (350,275).
            this.position = new Vector2(position.X - size.X / 2, position.Y - size.Y / 2);
        }

        public void isSelected(bool selected)
        {
            if (selected)
                mouseRectangle = new Rectangle((int)position.X, (int)position.Y, 1, 1);
            else
                mouseRectangle = new Rectangle(0, 0, 1, 1);

            this.selected = selected;
        }

        public void Update(MouseState currentMouseState, MouseState previousMouseState)
        {
            rectangle = new Rectangle((int)position.X, (int)position.Y, (int)size.X, (int)size.Y);

            if (mouseRectangle.Intersects(rectangle))
            {
                // Alpha moves in steps of 15 and 255 is exactly 17 steps, so it lands on 0 and 255
                // and reverses there, fading down and back while hovered.
                if (colour.A == 255) down = false;
                if (colour.A == 0) down = true;
                if (down) colour.A += 15; else colour.A -= 15;

                // Only the frame where the button goes from released to pressed counts, so holding
                // the button down does not click again.
                if (currentMouseState.LeftButton == ButtonState.Pressed &&
                    previousMouseState.LeftButton == ButtonState.Released)
                {
                    clicked = true;
                }
            }
            else if (colour.A < 255)
            {
                colour.A += 15;

                clicked = false;
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            spriteBatch.Draw(texture, rectangle, colour);
        }
    }
}
