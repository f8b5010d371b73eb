/*
 * Sets up an explosion-style particle system in which each effect is a single, motionless,
 * spinning sprite drawn with additive blending, so overlapping flashes brighten one another. The
 * base system reads the ranges set in InitializeConstants. This subclass adds a fixed downward
 * pull to each particle after the base has set it up. It also provides a direction picker that
 * works from a heading range given in degrees.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace _4thOfJuly
{
    public class FlashParticleSystem : ParticleSystemExplosion 
    {
        public FlashParticleSystem(Game1 game, int howManyEffects)
            : base(game, howManyEffects)
        {

        }

        #region Initialisation

        /// <summary>
        /// Set the particle system's variables.
        /// </summary>
        protected override void InitializeConstants()
        {
            textureFilename = "flare2";

            // Zero speed and zero acceleration ranges keep each flash where it appears, so only
            // the pull added in InitializeParticle moves it.
            minInitialSpeed = 0.0f;
            maxInitialSpeed = 0.0f;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 0.5f;
            maxLifetime = 1.0f;

            minScale = 0.13f;
            maxScale = 0.35f;

            minNumParticles = 1;
            maxNumParticles = 1;

            // Spin is picked between -π/8 and π/8 radians per unit of elapsed time, in either
            // direction.
            minRotationSpeed = -MathHelper.PiOver2/4;
            maxRotationSpeed = MathHelper.PiOver2/4;

            spriteBlendMode = SpriteBlendMode.Additive;

            DrawOrder = ParticleSystemExplosion.AlphaBlendDrawOrder;
        }

        /// <summary>
        /// Pick a random direction for a particle to travel.
        /// </summary>
        protected override Vector2 PickRandomDirection(float initialHeadingLow, float initialHeadingHigh)
        {
            Game1.RandomBetween(initialHeadingLow, initialHeadingHigh);

            // Headings arrive in degrees. Y is negated because screen Y grows downward, so a
            // heading of 90 degrees gives (0, -1), which points straight up.
            float angle = Game1.RandomBetween(
                MathHelper.ToRadians(initialHeadingLow),
                MathHelper.ToRadians(initialHeadingHigh));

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

            // This runs after the base call, so it adds to whatever acceleration the base
            // assigned. A positive Y makes the flash drift down the screen.
            p.Acceleration.Y += 15f;
        }

        #endregion
    }
}
