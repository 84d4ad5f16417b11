using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace GSS.Tests
{
    public class ParticleEngineTests
    {
        [Fact]
        public void TrailOnlyWhileAcceleratingBurstOnHitAndAllExpire()
        {
            GameSession.Play(s =>
            {
                ParticleEngine engine = s.Get<ParticleEngine>("particleEngine");
                Player player = s.Get<Player>("player");
                List<Particle> particles = engine.particles;

                // Coasting leaves no trail.
                engine.Update(false);
                Assert.Empty(particles);

                // Accelerating to the right leaves particles behind, to the left of the ship.
                player.playerSprite._rotation = 0;
                engine.EmitterLocation = new Vector2(500, 500);
                engine.Update(true);
                Assert.NotEmpty(particles);
                Assert.All(particles, p => Assert.True(p.Position.X < 500 && p.Velocity.X < 0));

                // A hit throws a burst out from its point in many directions.
                int trail = particles.Count;
                engine.newParticles(new Vector2(100, 100));
                List<Particle> burst = particles.Skip(trail).ToList();
                Assert.True(burst.Count > 5);
                Assert.Contains(burst, p => p.Velocity.X > 0);
                Assert.Contains(burst, p => p.Velocity.X < 0);
                Assert.All(burst, p => Assert.Equal(new Vector2(100, 100), p.Position));

                // Every particle ages each Update and is gone when its time runs out.
                for (int i = 0; i < 100 && particles.Count > 0; i++)
                    engine.Update(false);
                Assert.Empty(particles);
            });
        }
    }
}
