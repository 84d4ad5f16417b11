/*
 * A single particle that moves by its velocity and turns by its angular velocity once per Update
 * call. TTL falls by one per call, so its life is counted in calls, not seconds, and nothing here
 * removes it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GSS
{
    class Particle
    {
        public Texture2D Texture { get; set; }
        public Vector2 Position { get; set; }
        public Vector2 Velocity { get; set; }
        public float Angle { get; set; }
        public float AngularVelocity { get; set; }
        public Color Color { get; set; }
        public float Size { get; set; }
        public float TTL { get; set; }

        public Particle(Texture2D texture, Vector2 position, Vector2 velocity, float angle, float angularVelocity, Color color, float size, int ttl)
        {
            Texture = texture;
            Position = position;
            Velocity = velocity;
            Angle = angle;
            AngularVelocity = angularVelocity;
            Color = color;
            // Size is divided by resolutionScale once here, so Draw passes it straight on as the
            // scale.
            Size = size/StoreData.resolutionScale;
            TTL = ttl;
        }
        
        public void Update()
        {
            TTL -= 1;
            Position += Velocity;
            Angle += AngularVelocity;
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            Rectangle sourceRectangle = new Rectangle(0, 0, Texture.Width, Texture.Height);
            // The origin at the texture centre makes Angle spin the particle about Position.
            Vector2 origin = new Vector2(Texture.Width / 2, Texture.Height / 2);
            spriteBatch.Draw(Texture, Position, sourceRectangle, Color,Angle, origin, Size, SpriteEffects.None, 0F);
        }
    }
    
}
