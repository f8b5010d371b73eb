/*
 * Sets up a ball-style particle system for smoke trails: one additive sprite per emission at a
 * fixed scale of 0.2, living 0.75 to 1 unit of time, with a slow spin. Its direction picker takes
 * no heading and always returns a unit vector within 10 degrees of straight up. InitializeParticle
 * adds a small downward pull after the base setup.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace _4thOfJuly
{
    public class SmokeTrailParticleSystem : ParticleSystemBall 
    {
        public SmokeTrailParticleSystem(Game1 game, int howManyEffects)
            : base(game, howManyEffects)
        {
        }

        #region Initialisation

        /// <summary>
        /// Set the particle system's variables.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "sparks";

            minInitialSpeed = 0.0f;
            maxInitialSpeed = 0.0f;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 0.75f;
            maxLifetime = 1f;

            minScale = .2f;
            maxScale = .2f;

            minNumParticles = 1;
            maxNumParticles = 1;

            // Spin stays within ±π/28 radians per unit of time, so trail puffs turn slowly.
            minRotationSpeed = -MathHelper.PiOver2/14;
            maxRotationSpeed = MathHelper.PiOver2/14;

            spriteBlendMode = SpriteBlendMode.Additive;
            DrawOrder = ParticleSystemBall.AlphaBlendDrawOrder;
        }

        /// <summary>
        /// Pick a random direction for a particle to travel.
        /// </summary>
        protected override Vector2 PickRandomDirection()
        {
            // The angle is 80 to 100 degrees. For example, 90 degrees gives (cos, -sin) = (0, -1),
            // which is straight up on screen because Y is negated.
            float angle = Game1.RandomBetween(
                MathHelper.ToRadians(80),
                MathHelper.ToRadians(100));

            Vector2 randDir = Vector2.Zero;

            randDir.X = (float)Math.Cos(angle);
            randDir.Y = -(float)Math.Sin(angle);

            return randDir;
        }

        #endregion
        
        #region Update and Draw

        /// <summary>
        /// Set up the particle's initial state.
        /// </summary>
        protected override void InitializeParticle(Particle p, Vector2 where, Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            base.InitializeParticle(p, where, color, pow, count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh, explosion1Trail, explosion2Trail, texture);

            // Added after the base setup. A positive Y pulls down the screen, and 5 is a third of
            // the 15 the flash system uses, so smoke sinks more gently.
            p.Acceleration.Y += 5f;
        }

        #endregion
    }
}
