/*
 * Runs a pooled spark-burst effect as an XNA drawable component. Initialize lets the subclass set
 * its constants, then preallocates every Particle and queues them all as free. AddParticles pulls
 * particles from that queue and gives each a random heading inside a cone and a speed scaled by
 * the caller's power. Each Update applies drag, advances live particles, emits smoke-trail puffs
 * from fast ones through Game1.smokeTrail, and requeues particles that have just died. Draw
 * renders every live particle twice: a tinted sprite that fades and shrinks with age, and a larger
 * white glow sprite over it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace _4thOfJuly
{
    /// <summary>
    /// ParticleSystems inherit from DrawableGameComponent. This allows us to treat them like normal game components:
    /// We can tell XNA's Game.Updates() and Games.Draw() to take care of calling our ParticleSystem's Update() and Draw() functions.
    /// </summary>
    public abstract class ParticleSystemExplosion : DrawableGameComponent
    {
        // draw order values for particle systems. because AdditiveDrawOrder is a larger
        // number than AlphaBlendDrawOrder, systems using it are drawn on top of systems
        // using AlphaBlendDrawOrder.

        public const int AlphaBlendDrawOrder = 100;
        public const int AdditiveDrawOrder = 200;

        /// <summary>
        /// Kept to reach Content in LoadContent and the shared SpriteBatch, which Draw brackets
        /// with Begin and End.
        /// </summary>
        Game1 game;
        /// <summary>
        /// Main sprite, loaded from textureFilename; texture2 is the fixed glow sprite drawn over
        /// every particle.
        /// </summary>
        Texture2D texture;
        Texture2D texture2;
        /// <summary>
        /// Rotation and scaling pivots, set in LoadContent to the texture centres by integer
        /// division, so a 33-pixel-wide texture gets X = 16.
        /// </summary>
        Vector2 origin;
        Vector2 origin2;
        /// <summary>
        /// Number of bursts the pool is sized for; the pool holds howManyEffects * maxNumParticles
        /// particles, for example 10 * 100 = 1000.
        /// </summary>
        int howManyEffects;
        /// <summary>
        /// particles holds every pooled instance and is walked each frame, while freeParticles
        /// queues only the idle ones; the same instances move between the two states, so nothing is
        /// allocated after Initialize.
        /// </summary>
        Particle[] particles;
        Queue<Particle> freeParticles;

        /// <summary>
        /// Set by InitializeConstants; maxNumParticles sizes the pool, while the size of each burst
        /// comes from the caller's count in AddParticles.
        /// </summary>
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

        protected float minR = 0.0f, maxR = 0.0f;
        protected float minG = 0.0f, maxG = 0.0f;
        protected float minB = 0.0f, maxB = 0.0f;

        // lifetime controls how long each particle will stay active. all of the
        // other values are randomly picked from between min/max values.

        protected float minLifetime = 0.25f, maxLifetime = 1.0f;
        protected float minScale = 0.25f, maxScale = 0.25f;

        // explosions project a cone in space. for particle explosions that need a heading,
        // we provide a range of headings going clockwise from first low and high heading to
        // second low and high heading.

        protected float initialExplosionHeadingLow1 = 0.0f;
        protected float initialExplosionHeadingHigh1 = 360.0f;
        protected float initialExplosionHeadingLow2 = 90.0f;
        protected float initialExplosionHeadingHigh2 = 225.0f;

        protected Color color;
        /// <summary>
        /// Overwritten in InitializeParticle with each new particle's flag, so it holds the value
        /// of the most recent one; Draw reads each particle's own Flickers instead.
        /// </summary>
        protected bool flicker;

        /// <summary>
        /// Passed to SpriteBatch.Begin in Draw, so the subclass's choice decides how all of this
        /// system's sprites blend.
        /// </summary>
        protected SpriteBlendMode spriteBlendMode;

        // Particle style is set by children classes via this function
        protected abstract void InitializeConstants();

        /// <summary>
        /// Number of idle particles; once it reaches zero, AddParticles adds nothing until some
        /// particle dies.
        /// </summary>
        public int FreeParticleCount
        {
            get { return freeParticles.Count; }
        }

        /// <summary>
        /// howManyEffects is only stored here; the pool is built later in Initialize, after the
        /// subclass constants exist.
        /// </summary>
        protected ParticleSystemExplosion(Game1 game, int howManyEffects)
            : base(game)
        {
            this.game = game;
            this.howManyEffects = howManyEffects;
        }

        public override void Initialize()
        {
            // Because these values are constants, they must be initialized separately
            InitializeConstants();

            // Computes and stores parameters handling explosion properties and artifacts
            particles = new Particle[howManyEffects * maxNumParticles];
            freeParticles = new Queue<Particle>(howManyEffects * maxNumParticles);

            // Store all particles
            for (var i = 0; i < particles.Length; i++)
            {
                // Every particle starts in the free queue, so the first bursts can draw on the
                // full pool.
                particles[i] = new Particle();
                freeParticles.Enqueue(particles[i]);
            }

            // In XNA, DrawableGameComponent.Initialize calls LoadContent, so InitializeConstants
            // has to run before this line for textureFilename to be set in time.
            base.Initialize();
        }

        protected override void LoadContent()
        {
            // A subclass that leaves textureFilename unset fails here at load time, before any
            // content lookup.
            if (string.IsNullOrEmpty(textureFilename))
            {
                var message = "textureFilename wasn't set properly, so the particle system doesn't " +
                    "know what texture to load. Make sure your particle system's InitializeConstants " +
                    "function properly sets textureFilename.";
                throw new InvalidOperationException(message);
            }

            // Load parameters from the XNA framework
            texture = game.Content.Load<Texture2D>(textureFilename);
            // The glow sprite is loaded by a fixed name, whatever texture the subclass chose.
            texture2 = game.Content.Load<Texture2D>("bwball");
            origin.X = texture.Width / 2;
            origin.Y = texture.Height / 2;
            origin2.X = texture2.Width / 2;
            origin2.Y = texture2.Height / 2;

            base.LoadContent();
        }


        // Generates explosion particles
        public void AddParticles(Vector2 where, Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            // Gets each interval of particles, ensuring they exist
            int numParticles = Game1.Random.Next(count, count);

            // Initialize explosion
            for (var i = 0; i < numParticles && freeParticles.Count > 0; i++)
            {
                // Random.Next with equal bounds returns that bound, so exactly count particles are
                // requested; the loop stops as soon as the queue empties, so a burst larger than
                // the free pool is cut short and active particles are never taken over.
                var particle = freeParticles.Dequeue();
                // Apart from the pulled particle, every argument comes straight from the caller
                // and is stored on the particle for Update and Draw to read.
                InitializeParticle(particle, where, color, pow, count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh, explosion1Trail, explosion2Trail, texture);
            }
        }

        /// <summary>
        /// Builds one spark with a heading from the caller's cone, a speed between 1 and pow, the
        /// caller's life as its lifetime, and a scale and spin drawn from the subclass ranges;
        /// overrides call this first and then add their own forces.
        /// </summary>
        protected virtual void InitializeParticle(Particle p, Vector2 where,
            Color color, float pow, int count, float force, float life, float erratic, bool flickers, float initialExplosionHeadingLow, float initialExplosionHeadingHigh, bool explosion1Trail, bool explosion2Trail, string texture)
        {
            // Sets the initial vector of the particle
            Vector2 direction = PickRandomDirection(initialExplosionHeadingLow, initialExplosionHeadingHigh);
            
            // Gets initial speed and acceleration of explosion randomly for verity
            float velocity = Game1.RandomBetween(1.0f, pow);
            // Acceleration points along the same heading as the velocity. With pow 4, for example,
            // the speed is drawn between 1 and 4 along that heading.
            float acceleration = Game1.RandomBetween(minAcceleration, maxAcceleration);


            // Sets explosion lifetime
            float particleLifetime = life;

            // Size assignment
            float scale = Game1.RandomBetween(minScale, maxScale);

            // Sets the rotation speed
            float rotationSpeed = Game1.RandomBetween(minRotationSpeed, maxRotationSpeed);

            // If explosion flickers
            flicker = flickers;

            // Ends particle initialization
            p.Initialize(where, velocity * direction, acceleration * direction, particleLifetime, scale, rotationSpeed, color, pow, count, force, life, erratic, flickers, initialExplosionHeadingLow, initialExplosionHeadingHigh, explosion1Trail, explosion2Trail, texture);
        }

        /// <summary>
        /// This helper function helps picking a particle's velocity direction (a unit vector) randomly from a cone.
        /// The initial heading of the cone is specified in degrees.
        /// If you want to control the shape of your system's cone, feel free to override this helper, or PickRandomDirection()!
        /// </summary>
        protected virtual Vector2 PickRandomDirection(float initialHeadingLow, float initialHeadingHigh)
        {
            // Draws a random heading that is not used further
            Game1.RandomBetween(initialHeadingLow, initialHeadingHigh);

            // Picks a random angle in radians between the two headings
            double angle = Game1.RandomBetween(MathHelper.ToRadians(initialHeadingLow), MathHelper.ToRadians(initialHeadingHigh));

            // Computes direction vectors based on this angle
            var direction = Vector2.Zero;
            // Headings are measured counter-clockwise from the positive X axis. Y is negated
            // because screen Y grows downward, so 90 degrees gives (0, -1), straight up, and 0
            // degrees gives (1, 0).
            direction.X = (float)Math.Cos(angle);
            direction.Y = -(float)Math.Sin(angle);
            return direction;
        }

        public override void Update(GameTime gameTime)
        {
            // Since we are using the XNA library, we need to compute time in seconds
            float elapsedSeconds = (float)gameTime.ElapsedGameTime.TotalSeconds;

            // The whole pool is walked each frame, live or idle, so the cost follows the pool size
            // rather than the live count.
            foreach (var particle in particles)
            {

                if (particle.Active)
                {
                    // Slows the particle down
                    particle.Velocity /= 1.005f;

                    // Drag is applied before the particle moves, once per update rather than per
                    // second. After 100 updates the speed is about 1 / 1.005^100, roughly 0.61 of
                    // its start.
                    particle.Update(elapsedSeconds);

                    // Counts updates since the last smoke trail puff
                    particle.Interval += 1.0f;

                    // Smoke trail interval
                    if (particle.Interval > 20.0f && particle.Active && particle.Explosion1Trail == true)
                    {
                        // A puff needs trails enabled, more than 20 updates since the last puff,
                        // and a spark still alive after its update. Interval is reset only when a
                        // puff is emitted, so a spark at speed 10 or less leaves no trail and its
                        // counter keeps climbing.
                        if (particle.Velocity.Length() > 10)
                        {
                            // The puff takes the spark's position and color at alpha 240, 1.5
                            // times its power, a fifth of its lifetime and a zero heading range; a
                            // spark with lifetime 2 yields a puff with lifetime 0.4.
                            Game1.smokeTrail.AddParticles(particle.Position, new Color(particle.Color.R, particle.Color.G, particle.Color.B, (byte)240), particle.Pow * 1.5f, 1, 0.0f, particle.Lifetime / 5, 0, false, 0, 0, false, false, particle.Texture);
                            particle.Interval = 0;
                        }
                    }

                    if (!particle.Active)
                    {
                        // A particle is requeued only in the update where it stops being active;
                        // later updates skip it because it is inactive, so it is not queued again.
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
            game.SpriteBatch.Begin(spriteBlendMode);

            // Only live particles draw, and each one produces two sprites: the tinted texture, and
            // texture2 in white at alpha byte 200 at twice the size.
            foreach (var particle in particles)
            {
                // Age t = TimeSinceStart / Lifetime drives both fades. Alpha 5t(1 - t) is zero at
                // birth and at t = 1 and peaks at 1.25 at t = 0.5. Size Scale * (0.5 - 0.5t) * Pow
                // / 2 shrinks linearly to zero, so Scale 0.01 with Pow 4 gives 0.01 at birth and
                // 0.005 at half life.
                if (particle.Active)
                {
                    // Normalizes the particle's life to see how old it is
                    float normalizedLifetime = particle.TimeSinceStart / particle.Lifetime;

                    // Computes opacity (alpha amount) based on normalized elapsed life
                    float alpha = 5.0f * normalizedLifetime * (1.0f - normalizedLifetime);

                    // Determines whether the particle will flicker (skip rendering) in this update
                    float flickerRate;
                    // A flickering particle draws a new factor between 0 and 1 every frame, which
                    // dims its color and shrinks its size together; at 0 it is drawn black at zero
                    // size.
                    if (particle.Flickers)
                    {
                        flickerRate = Game1.RandomBetween(0.0f, 1.0f);
                    }
                    else
                    {
                        // Without flicker the factor is 1, so color and size are left unchanged.
                        flickerRate = 1.0f;
                    }

                    // Base color with the computed opacity
                    Color color = new Color(1, 1, 1, alpha);

                    // Applies flicker and random color constants
                    color.R = (byte)(particle.Color.R * flickerRate);
                    // The byte cast truncates, so a channel of 255 with a factor of 0.5 becomes
                    // 127.
                    color.G = (byte)(particle.Color.G * flickerRate);
                    color.B = (byte)(particle.Color.B * flickerRate);

                    // Gets explosion scale
                    float scale = particle.Scale * (0.5f - 0.5f * normalizedLifetime) * particle.Pow / 2 * flickerRate;

                    // Particle smoke rendering
                    game.SpriteBatch.Draw(texture, particle.Position, null, color, particle.Rotation, origin, scale, SpriteEffects.None, 0.0f);

                    // Pixie rendering
                    game.SpriteBatch.Draw(texture2, particle.Position, null, new Color((byte)255, (byte)255, (byte)255, (byte)200), particle.Rotation, origin2, scale*2, SpriteEffects.None, 1.0f);
                }
            }
        
            // End submits the batch; the blend mode chosen at Begin applies to both sprites of
            // every particle.
            game.SpriteBatch.End();

            base.Draw(gameTime);
        }
    }
}
