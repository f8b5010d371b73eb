/*
 * Configures the ball particle system for background smoke puffs: one particle per AddParticles
 * call, with zero speed and acceleration and a slow spin, drawn by whichever Texture name the
 * caller passes.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace _4thOfJuly
{
    /// <summary>
    /// This particle system handles a background smoke visual effect
    /// </summary>
    public class BGSmokeParticleSystem : ParticleSystemBall
    {
        /// <summary>
        /// The pool holds howManyEffects particles, since maxNumParticles is 1.
        /// </summary>
        public BGSmokeParticleSystem(Game1 game, int howManyEffects) : base(game, howManyEffects)
        {
        }

        protected override void InitializeConstants()
        {
            // Must be non-empty for LoadContent to pass; Draw picks each sprite from the
            // particle's Texture string, not from this name.
            textureFilename = "smoke";

            // The smoke has no initial speed and no acceleration
            minInitialSpeed = 0;
            maxInitialSpeed = 0;

            minAcceleration = 0.0f;
            maxAcceleration = 0.0f;

            minLifetime = 0.5f;
            maxLifetime = 1.0f;

            minScale = 0.2f;
            maxScale = 0.2f;

            minNumParticles = 1;
            // Random.Next(1, 1) returns 1, so each call adds exactly one puff.
            maxNumParticles = 1;

            minRotationSpeed = -MathHelper.PiOver4 / 5.0f;
            // Spin is drawn from plus or minus pi/20 radians.
            maxRotationSpeed = MathHelper.PiOver4 / 5.0f;

            spriteBlendMode = SpriteBlendMode.Additive;

            // Takes the lower draw-order value, so a system using AdditiveDrawOrder draws over the
            // smoke.
            DrawOrder = ParticleSystemBall.AlphaBlendDrawOrder;
        }

        // Picks a mostly upward direction for the smoke
        protected override Vector2 PickRandomDirection()
        {
            // Random angle between 80 and 100 degrees, in radians
            float angle = Game1.RandomBetween(MathHelper.ToRadians(80.0f), MathHelper.ToRadians(100.0f));

            // Computes direction vectors based on this angle
            var direction = Vector2.Zero;
            // An 80 to 100 degree heading gives X between about 0.17 and -0.17 and Y near -0.98
            // after negation, which points up the screen; with zero speed and acceleration, the
            // vectors the base class builds from it are still zero.
            direction.X = (float)Math.Cos(angle);
            direction.Y = -(float)Math.Sin(angle);
            return direction;
        }

        // Gets previously generated smoke particle and its direction
        protected override void InitializeParticle(Particle p, Vector2 where,
            Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            // Calls for explosion style
            base.InitializeParticle(p, where, color, pow, count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh, explosion1Trail, explosion2Trail, texture);

        }
    }
}
