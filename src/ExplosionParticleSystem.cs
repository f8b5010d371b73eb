/*
 * Configures the spark-burst system for small additive flare sparks and adds a constant downward
 * pull to each one after the base class has set its motion. The acceleration range is zero, so the
 * base class sets zero acceleration, and adding 15 to Y leaves (0, 15), which points down the
 * screen.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _4thOfJuly
{
    /// <summary>
    /// ParticleSystems inherit from DrawableGameComponent. This allows us to treat them like normal game components:
    /// We can tell XNA's Game.Updates() and Games.Draw() to take care of calling our ParticleSystem's Update() and Draw() functions.
    /// </summary>
    public class ExplosionParticleSystem : ParticleSystemExplosion
    {
        public ExplosionParticleSystem(Game1 game, int howManyEffects) : base(game, howManyEffects) { }

        // REQUIRED
        protected override void InitializeConstants()
        {
            // Loaded in LoadContent as the main sprite; the base class adds the glow sprite.
            textureFilename = "flare2";

            minInitialSpeed = -50.0f;
            maxInitialSpeed = 50.0f;

            minAcceleration = 0.0f;
            // A zero range means the base class applies no push along the heading, so the added
            // gravity is the only force.
            maxAcceleration = 0.0f;

            minLifetime = 0.5f;
            maxLifetime = 3.0f;

            minScale = 0.005f;
            maxScale = 0.01f;

            minNumParticles = 1;
            // Sizes the pool at howManyEffects * 100 particles; the number per burst still comes
            // from the AddParticles caller.
            maxNumParticles = 100;

            minRotationSpeed = -MathHelper.PiOver4 / 2.0f;
            // Spin is drawn from plus or minus pi/8 radians.
            maxRotationSpeed = MathHelper.PiOver4 / 2.0f;

            // Draw passes this mode to SpriteBatch.Begin, so sparks add their light onto whatever
            // is already drawn.
            spriteBlendMode = SpriteBlendMode.Additive;

            // We need to specify an explosion's draw order since we need to ensure the
            // additive explosions count separately from the non-additive explosions
            DrawOrder = ParticleSystemExplosion.AlphaBlendDrawOrder;
        }

        /// <summary>
        /// Same cone pick as the base class: degrees are converted to radians and Y is negated, so
        /// 90 degrees points up the screen.
        /// </summary>
        protected override Vector2 PickRandomDirection(float initialHeadingLow, float initialHeadingHigh)
        {
            // Draws a random heading that is not used further
            Game1.RandomBetween(initialHeadingLow, initialHeadingHigh);

            // Picks a random angle in radians between the two headings
            double angle = Game1.RandomBetween(MathHelper.ToRadians(initialHeadingLow), MathHelper.ToRadians(initialHeadingHigh));

            // Computes direction vectors based on this angle
            var direction = Vector2.Zero;
            direction.X = (float)Math.Cos(angle);
            direction.Y = -(float)Math.Sin(angle);
            return direction;
        }

        // Gets previously generated explosion particle and its direction
        protected override void InitializeParticle(Particle p, Vector2 where,
            Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            // Calls for explosion style
            base.InitializeParticle(p, where, color, pow, count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh, explosion1Trail, explosion2Trail, texture);

            // Adds a downward pull like gravity
            p.Acceleration.Y += 15.0f;
        }
    }
}
