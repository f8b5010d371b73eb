/*
 * Runs a pooled particle effect as an XNA drawable component for the central burst and smoke.
 * Initialize lets the subclass set its constants and preallocates the pool, LoadContent loads
 * seven sprites by fixed names, and AddParticles seeds a random number of particles, each heading
 * anywhere on the circle. Update only advances live particles and returns dead ones to the free
 * queue. Draw picks each live particle's sprite by matching its Texture string, fades it in and
 * out with age and shrinks it as it ages, always with additive blending.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;


namespace _4thOfJuly
{
    /// <summary>
    /// Initial explosion and smoke-like visual effect
    /// </summary>
    public abstract class ParticleSystemBall : DrawableGameComponent
    {
        /// <summary>
        /// Draw-order values a subclass can assign to DrawOrder; components with the larger value
        /// draw later, on top.
        /// </summary>
        public const int AlphaBlendDrawOrder = 100;
        public const int AdditiveDrawOrder = 200;

        /// <summary>
        /// Kept for Content in LoadContent and the shared SpriteBatch in Draw.
        /// </summary>
        Game1 game;

        // table of textures
        Texture2D texture1, texture2, texture3, texture4, texture5, texture6, texture7;
        // table of origins
        Vector2 origin1, origin2, origin3, origin4, origin5, origin6, origin7;

        protected float minR = 0.0f, maxR = 0.0f;
        protected float minG = 0.0f, maxG = 0.0f;
        protected float minB = 0.0f, maxB = 0.0f;

        /// <summary>
        /// The pool holds howManyEffects * maxNumParticles particles; with BGSmokeParticleSystem's
        /// maximum of 1, that is one particle per effect.
        /// </summary>
        int howManyEffects;
        /// <summary>
        /// particles is walked every frame, and freeParticles queues the idle instances from that
        /// same array.
        /// </summary>
        Particle[] particles;
        Queue<Particle> freeParticles;

        protected int minNumParticles;
        protected int maxNumParticles;
        protected string textureFilename;

        // particle velocity is constructed by first picking a velocity direction
        // from a given cone, and then multiplying that direction by a randomly chosen
        // speed from between Speed.X and Speed.Y.

        protected float minInitialSpeed;
        protected float maxInitialSpeed;
        protected float minAcceleration;
        protected float maxAcceleration;
        protected float minRotationSpeed;
        protected float maxRotationSpeed;


        // lifetime controls how long each particle will stay active. all of the
        // other values are randomly picked from between min/max values.

        protected float minLifetime = 0.25f, maxLifetime = 1.0f;
        protected float minScale = 0.25f, maxScale = 0.25f;
        protected SpriteBlendMode spriteBlendMode;

        // Particle style is set by children classes via this function
        protected abstract void InitializeConstants();

        /// <summary>
        /// Number of idle particles; at zero, AddParticles adds nothing.
        /// </summary>
        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }

        /// <summary>
        /// Only stores its arguments; the pool is built in Initialize once the subclass constants
        /// are set.
        /// </summary>
        protected ParticleSystemBall(Game1 game, int howManyEffects)
            :base(game)
        {
            this.game = game;
            this.howManyEffects = howManyEffects;
        }

        public override void Initialize()
        {
            // Because these values are constants, they must be initialized separately
            InitializeConstants();
            
            // Computes and stores parameters handling center explosion properties and artifacts
            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(howManyEffects * maxNumParticles);

            // Store all particles
            for (var i = 0; i < particles.Length; i++)
            {
                // Every particle starts out free.
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }

            // XNA's DrawableGameComponent.Initialize calls LoadContent, so the constants,
            // textureFilename among them, must already be set here.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // textureFilename is only checked here; the sprites below load by fixed names, but a
            // subclass still has to set it or loading throws.
            if (string.IsNullOrEmpty(textureFilename))
            {
                var message = "textureFilename wasn't set properly, so the particle system doesn't " +
                    "know what texture to load. Make sure your particle system's InitializeConstants " +
                    "function properly sets textureFilename.";
                throw new InvalidOperationException(message);
            }

            // Load parameters from the XNA framework
            // Load all textures *****************************
            texture1 = game.Content.Load<Texture2D>("sparks");
            // Draw compares Particle.Texture against these same names to choose a sprite; texture4
            // serves both "smoke" and "smokeTrail".
            texture2 = game.Content.Load<Texture2D>("bwball");
            texture3 = game.Content.Load<Texture2D>("sparks2");
            texture4 = game.Content.Load<Texture2D>("smoke");
            texture5 = game.Content.Load<Texture2D>("flare2");
            texture6 = game.Content.Load<Texture2D>("sparks3");
            texture7 = game.Content.Load<Texture2D>("sparks4");

            // Generate all origins **************************
            origin1.X = texture1.Width / 2;
            // Origins are texture centres by integer division, so a 65-pixel side pivots at 32,
            // and rotation and scaling act around the middle.
            origin1.Y = texture1.Height / 2;
            origin2.X = texture2.Width / 2;
            origin2.Y = texture2.Height / 2;
            origin3.X = texture3.Width / 2;
            origin3.Y = texture3.Height / 2;
            origin4.X = texture4.Width / 2;
            origin4.Y = texture4.Height / 2;
            origin5.X = texture5.Width / 2;
            origin5.Y = texture5.Height / 2;
            origin6.X = texture6.Width / 2;
            origin6.Y = texture6.Height / 2;
            origin7.X = texture7.Width / 2;
            origin7.Y = texture7.Height / 2;

            base.LoadContent();
        }


        /// <summary>
        /// The burst size comes from Random.Next(minNumParticles, maxNumParticles), whose upper
        /// bound is exclusive: 1 and 100 give 1 to 99, and equal bounds give exactly that number.
        /// count is only passed on to the particle.
        /// </summary>
        public void AddParticles(Vector2 where, Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            // Gets each interval of particles, ensuring they exist
            int numParticles = Game1.Random.Next(minNumParticles, maxNumParticles);

            // Initialize explosion
            for (var i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                // The loop condition stops at an empty queue, so a burst never takes over active
                // particles.
                var particle = freeParticles.Dequeue();
                InitializeParticle(particle, where, color, pow, count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh, explosion1Trail, explosion2Trail, texture);
            }
        }

        /// <summary>
        /// Speed comes from the subclass's initial-speed range rather than pow, and the lifetime is
        /// the caller's life. The direction comes from the parameterless PickRandomDirection, so
        /// the heading arguments are only stored on the particle.
        /// </summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where,
            Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            Vector2 direction = PickRandomDirection();

            // Gets initial speed and acceleration of explosion randomly for verity
            float velocity = Game1.RandomBetween(minInitialSpeed, maxInitialSpeed);
            // Acceleration shares the velocity's direction, so when both ranges are zero, the
            // particle gets zero velocity and zero acceleration.
            float acceleration = Game1.RandomBetween(minAcceleration, maxAcceleration);

            // Sets explosion lifetime
            float particleLifetime = life;

            // Size assignment
            float scale = Game1.RandomBetween(minScale, maxScale);

            // Sets the rotation speed
            float rotationSpeed = Game1.RandomBetween(minRotationSpeed, maxRotationSpeed);

            // Ends particle initialization
            p.Initialize(where, velocity * direction, acceleration * direction, particleLifetime, scale, rotationSpeed, color, pow, count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh, explosion1Trail, explosion2Trail, texture);
        }

        /// <summary>
        /// Helper for picking a random direction for the center explosion, as a unit vector
        /// </summary>
        protected virtual Vector2 PickRandomDirection()
        {
            // Any angle from 0 to 2 pi. Y is not negated here, which changes nothing for a full
            // circle.
            float angle = Game1.RandomBetween(0.0f, MathHelper.Pi * 2);
            return new Vector2((float)Math.Cos(angle), (float)Math.Sin(angle));
        }

        public override void Update(GameTime gameTime)
        {
            // Since we are using the XNA library, we need to compute time in seconds
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // There is no drag and no trail here; motion is left entirely to Particle.Update.
            foreach (var particle in particles)
            {
                if (particle.Active)
                {
                    particle.Update(elapsedSeconds);

                    // If particle dies, return it to the free pool
                    if (!particle.Active)
                    {
                        // Requeued only in the update where the particle stops being active, so
                        // inactive particles skipped later are not queued twice.
                        freeParticles.Enqueue(particle);
                    }
                }
            }
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // We begin drawing using Sprite Blend Mode, since if we combined the explosions and particles
            // the rendering would be much more confusing. For finished games, extra draw calls should be 
            // avoided for performance purposes.
            game.SpriteBatch.Begin(SpriteBlendMode.Additive);

            foreach (var particle in particles)
            {
                // Alpha 4t(1 - t) peaks at 1 at t = 0.5 and is halved before use, so a particle is
                // at most half opaque; at t = 0.25 it is 0.75 / 2 = 0.375.
                if (particle.Active)
                {
                    // Normalizes the particle's life to see how old it is
                    float normalizedLifetime = particle.TimeSinceStart / particle.Lifetime;

                    // Computes opacity (alpha amount) based on normalized elapsed life
                    float alpha = 4.0f * normalizedLifetime * (1.0f - normalizedLifetime);

                    // Base color with the computed opacity
                    Color color = new Color(1, 1, 1, alpha / 2.0f);

                    // Applies random color constants
                    color.R = particle.Color.R;
                    // Channels are copied unchanged, since there is no flicker in this system.
                    color.G = particle.Color.G;
                    color.B = particle.Color.B;

                    // Gets explosion scale
                    float scale = particle.Scale * (0.65f - 0.35f * normalizedLifetime);

                    // Draws the respective explosions that are set by the firework layers
                    if (particle.Texture == "sparks")
                    {
                        // "sparks" draws at the full age-scaled size Scale * (0.65 - 0.35t), which
                        // falls from 0.65 * Scale at birth to 0.30 * Scale at the end of life, for
                        // example from 0.13 to 0.06 for Scale 0.2.
                        game.SpriteBatch.Draw(texture1, particle.Position, null, color, particle.Rotation, origin1, scale, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "bwball")
                    {
                        game.SpriteBatch.Draw(texture2, particle.Position, null, color, particle.Rotation, origin2, scale, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "sparks2")
                    {
                        // The spark and flare sprites draw at two thirds of the computed size.
                        game.SpriteBatch.Draw(texture3, particle.Position, null, color, particle.Rotation, origin3, scale / 1.5f, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "sparks3")
                    {
                        game.SpriteBatch.Draw(texture6, particle.Position, null, color, particle.Rotation, origin6, scale / 1.5f, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "sparks4")
                    {
                        game.SpriteBatch.Draw(texture7, particle.Position, null, color, particle.Rotation, origin7, scale / 1.5f, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "smoke")
                    {
                        // The alpha byte is integer-divided: an A of 127 becomes 31 for "smoke"
                        // here, and 63 for "smokeTrail" below, which also draws at a quarter of
                        // the size.
                        game.SpriteBatch.Draw(texture4, particle.Position, null, new Color(color.R, color.G, color.B, (byte)(color.A / 4)), particle.Rotation, origin4, scale, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "smokeTrail")
                    {
                        game.SpriteBatch.Draw(texture4, particle.Position, null, new Color(color.R, color.G, color.B, (byte)(color.A / 2)), particle.Rotation, origin4, scale / 4, SpriteEffects.None, 0.0f);
                    }
                    if (particle.Texture == "flare2")
                    {
                        game.SpriteBatch.Draw(texture5, particle.Position, null, color, particle.Rotation, origin5, scale / 1.5f, SpriteEffects.None, 0.0f);
                    }

                }
            }
            // A particle whose Texture matches none of the names above is still updated but is
            // never drawn.
            game.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
