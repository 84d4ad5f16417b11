using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace GSS
{
    /// <summary>
    /// Emits particles: an exhaust trail behind the player's ship while it accelerates, and a
    /// burst thrown out from a point where a shot hits. Particles age by one each Update and are
    /// dropped when their TTL runs out.
    /// </summary>
    class ParticleEngine
    {
        private Random random = new Random();
        public Vector2 EmitterLocation { get; set; }
        public List<Particle> particles = new List<Particle>();
        private List<Texture2D> textures;
        private Player player;

        //particles added per frame to the trail, and per burst
        int trailCount = 2, burstCount = 20;

        public ParticleEngine(List<Texture2D> textures, Vector2 location, Player player)
        {
            EmitterLocation = location;
            this.textures = textures;
            this.player = player;
        }

        private Particle newParticle(Vector2 position, Vector2 direction, float speed, Color colour, int ttl)
        {
            Texture2D texture = textures[random.Next(textures.Count)];
            Vector2 velocity = direction * speed / StoreData.resolutionScale;
            float angularVelocity = 0.1f * (float)(random.NextDouble() * 2 - 1);
            float size = (float)random.NextDouble() + 0.5f;

            return new Particle(texture, position, velocity, 0, angularVelocity, colour, size, ttl);
        }

        //a burst thrown out in every direction from the given point
        public void newParticles(Vector2 position)
        {
            for (int i = 0; i < burstCount; i++)
            {
                float angle = (float)(random.NextDouble() * MathHelper.TwoPi);
                Vector2 direction = new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
                particles.Add(newParticle(position, direction, 1 + (float)random.NextDouble() * 4, Color.White, 10 + random.Next(20)));
            }
        }

        public void Update(bool accelerating)
        {
            // The trail leaves the back of the ship, against its heading, with a little spread.
            if (accelerating)
            {
                Vector2 back = -player.playerSprite.directionalVelocity;
                Vector2 tail = EmitterLocation + back * (player.playerSprite.spriteWidth / 2) * player.playerSprite.size;

                for (int i = 0; i < trailCount; i++)
                {
                    Vector2 spread = new Vector2(back.Y, -back.X) * (float)(random.NextDouble() - 0.5);
                    Color colour = new Color(1f, (float)random.NextDouble() * 0.6f + 0.2f, 0f);
                    particles.Add(newParticle(tail, back + spread, 1 + (float)random.NextDouble() * 2, colour, 20 + random.Next(20)));
                }
            }

            for (int i = particles.Count - 1; i >= 0; i--)
            {
                particles[i].Update();
                if (particles[i].TTL <= 0)
                    particles.RemoveAt(i);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            foreach (Particle particle in particles)
                particle.Draw(spriteBatch);
        }
    }
}
