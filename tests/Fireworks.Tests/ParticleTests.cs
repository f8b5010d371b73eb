/*
 * Checks the particle rules in two ways: a single Particle driven directly through Initialize and
 * Update with chosen times, and the game's own pools, fed through AddParticles and stepped by the
 * harness. Live reads a pool's private particle array by reflection and keeps the active ones, so
 * the tests can count and inspect what is in flight.
 */
using System.Linq;
using System.Reflection;
using _4thOfJuly;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Fireworks.Tests
{
    /// <summary>
    /// The particle rules the bursts, trails and smoke rest on. The pools are the game's own,
    /// filled during the splash, when the game adds none.
    /// </summary>
    public class ParticleTests
    {
        /// <summary>
        /// The array is declared on the pool's base class, so it is looked up there; reflection
        /// does not return a base type's private field through the derived type.
        /// </summary>
        private static Particle[] Live(DrawableGameComponent system)
        {
            FieldInfo field = system.GetType().BaseType.GetField("particles", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((Particle[])field.GetValue(system)).Where(particle => particle.Active).ToArray();
        }

        [Fact]
        public void LifetimeAndScaleFollowPowerAndAccelerationMovesFirst()
        {
            Particle particle = new Particle();
            // The test expects a lifetime of 1, a scale of 0.075 and the velocity (40, 0), the (1,
            // 0) direction scaled by 40.
            particle.Initialize(new Vector2(10, 10), new Vector2(1, 0), new Vector2(0, 15), 9f, 0.3f, 0f, Color.Red, 50f, 3, 40f, 2f, 0f, false, 0f, 359f, true, false, "sparks");

            Assert.Equal(1f, particle.Lifetime, 4);
            Assert.Equal(0.075f, particle.Scale, 4);
            Assert.Equal(new Vector2(40, 0), particle.Velocity);

            // Worked step: velocity Y becomes 0 + 15 × 0.1 = 1.5 before the position moves, 10 +
            // 1.5 × 0.1 = 10.15; moving first would leave Y at 10.
            particle.Update(0.1f);
            Assert.Equal(1.5f, particle.Velocity.Y, 4);
            Assert.Equal(10.15f, particle.Position.Y, 4);
            Assert.True(particle.Active);
            // 0.1 + 0.9 reaches the lifetime of 1, so the particle is no longer active.
            particle.Update(0.9f);
            Assert.False(particle.Active);

            // With these zeroed inputs the particle is expected to be inactive straight away.
            particle.Initialize(Vector2.Zero, Vector2.Zero, Vector2.Zero, 1f, 0.3f, 0f, Color.Red, 0f, 1, 1f, 2f, 0f, false, 0f, 359f, false, false, "sparks");
            Assert.False(particle.Active);
        }

        [Fact]
        public void PoolsLendOnlyFreeParticlesAndTakeEachDeadOneBackOnce()
        {
            Show.Play(show =>
            {
                ExplosionParticleSystem sparks = Game1.explosionTrail;
                Assert.Equal(2000, sparks.FreeParticleCount);

                // Asking for 2500 from a pool of 2000 lends all 2000 and no more.
                sparks.AddParticles(new Vector2(640, 300), Color.Red, 100f, 2500, 1f, 0.1f, 0f, false, 0f, 359f, false, false, "sparks");
                Assert.Equal(0, sparks.FreeParticleCount);
                Assert.Equal(2000, Live(sparks).Length);

                // The free count is read two updates after the last particle dies and must be
                // exactly 2000, so each dead one is taken back once.
                Assert.True(show.StepUntil(() => Live(sparks).Length == 0, 200));
                show.Step(2);
                Assert.Equal(2000, sparks.FreeParticleCount);

                Game1.bgSmoke.AddParticles(new Vector2(640, 300), Color.White, 100f, 1, 0f, 1f, 0f, false, 0f, 0f, false, false, "smoke");
                Assert.Single(Live(Game1.bgSmoke));
            });
        }

        [Fact]
        public void SparksAndFlashesArePulledDownAndSmokeTrailsLessSo()
        {
            Show.Play(show =>
            {
                Game1.explosionTrail.AddParticles(new Vector2(640, 300), Color.Red, 100f, 5, 1f, 1f, 0f, false, 0f, 359f, false, false, "sparks");
                Game1.flashTrail.AddParticles(new Vector2(640, 300), Color.White, 50f, 1, 0f, 0.5f, 0f, false, 0f, 359f, false, false, "bwball");
                Game1.smokeTrail.AddParticles(new Vector2(640, 300), Color.White, 50f, 1, 1f, 0.2f, 0f, false, 0f, 359f, false, false, "sparks");

                // Sparks and flashes share a downward pull of 15; smoke trails get 5.
                Assert.All(Live(Game1.explosionTrail), particle => Assert.Equal(15f, particle.Acceleration.Y, 4));
                Assert.All(Live(Game1.flashTrail), particle => Assert.Equal(15f, particle.Acceleration.Y, 4));
                Assert.All(Live(Game1.smokeTrail), particle => Assert.Equal(5f, particle.Acceleration.Y, 4));
            });
        }

        [Fact]
        public void OnlyFastTrailedSparksLeaveSmokePuffsWithTheirTexture()
        {
            Show.Play(show =>
            {
                // Only the third call is both fast (50 rather than 0.01) and trailed (the flag
                // after 359 set), and only it may leave puffs.
                Game1.explosionTrail.AddParticles(new Vector2(640, 300), Color.Red, 100f, 10, 0.01f, 2f, 0f, false, 0f, 359f, true, false, "sparks2");
                Game1.explosionTrail.AddParticles(new Vector2(640, 300), Color.Red, 100f, 10, 50f, 2f, 0f, false, 0f, 359f, false, false, "sparks3");
                show.Step(30);
                Assert.Empty(Live(Game1.smokeTrail));

                Game1.explosionTrail.AddParticles(new Vector2(640, 300), Color.Red, 100f, 10, 50f, 2f, 0f, false, 0f, 359f, true, false, "sparks4");
                show.Step(30);
                Particle[] puffs = Live(Game1.smokeTrail);
                Assert.NotEmpty(puffs);
                // Each puff carries the texture of the spark that left it.
                Assert.All(puffs, puff => Assert.Equal("sparks4", puff.Texture));
            });
        }
    }
}
