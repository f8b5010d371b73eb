/*
 * Holds the full state of one particle and moves it forward in time. Initialize resets every
 * field, scales lifetime and size by the strength Pow, and scales velocity by a force factor.
 * Update adds acceleration into velocity first and then the new velocity into position, then spins
 * and ages the particle. For example, with Acceleration.Y 15 and dt 0.1, Velocity.Y grows by 1.5
 * before Position moves. Active becomes false once the age reaches the lifetime, which tells
 * callers the particle is finished.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace _4thOfJuly
{
    public class Particle
    {
        #region Accessors

        /// <summary>
        /// These are public fields rather than properties, so callers can change single components
        /// in place, as in Acceleration.Y += 15f.
        /// </summary>
        public Vector2 Position;
        public Vector2 Velocity;
        public Vector2 Acceleration;

        public float Lifetime { get { return lifetime; } set { lifetime = value; } }
        private float lifetime;

        public float TimeSinceStart { get { return timeSinceStart; } set { timeSinceStart = value; } }
        private float timeSinceStart;

        public float Scale { get { return scale; } set { scale = value; } }
        private float scale;

        public float Rotation { get { return rotation; } set { rotation = value; } }
        private float rotation;

        public float Pow { get { return pow; } set { pow = value; } }
        private float pow;

        public float RotationSpeed { get { return rotationSpeed; } set { rotationSpeed = value; } }
        private float rotationSpeed;

        public string Texture { get { return texture; } set { texture = value; } }
        private string texture;

        public Color Color { get { return color; } set { color = value; } }
        private Color color;

        public bool Flickers { get { return flickers; } set { flickers = value; } }
        private bool flickers;

        public float InitialHeadingLow { get { return initialHeadingLow; } set { initialHeadingLow = value; } }
        private float initialHeadingLow;

        public float InitialHeadingHigh { get { return initialHeadingHigh; } set { initialHeadingHigh = value; } }
        private float initialHeadingHigh;

        public float Interval { get { return interval; } set { interval = value; } }
        private float interval;

        public bool Explosion1Trail { get { return explosion1Trail; } set { explosion1Trail = value; } }
        private bool explosion1Trail;

        public bool Explosion2Trail { get { return explosion2Trail; } set { explosion2Trail = value; } }
        private bool explosion2Trail;

        /// <summary>
        /// Gets if the particle is active.  A particle is active if it has
        /// been initialized and has not yet reached the end of its lifetime.
        /// </summary>
        public bool Active
        {
            // Update only ever adds dt to the age. A lifetime of zero or less, for example from a
            // strength of 0, makes the particle inactive from the moment it is initialized.
            get { return (TimeSinceStart < Lifetime); }
        }
        #endregion

        /// <summary>
        /// Initialize the particle's member variables to set up for friendly, happy life.
        /// </summary>
        public void Initialize(
            Vector2 position, Vector2 velocity, Vector2 acceleration,
            float lifetime, float scale, float rotationSpeed, Color pColor, float pow, int count, float force, float life, float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh,
            bool explosion1Trail, bool explosion2Trail, string texture)
        {
            this.Pow = pow;

            this.Position = position;
            // The direction passed in is multiplied by force, so a unit direction with force 40
            // moves 40 per unit of time.
            this.Velocity = velocity * force;
            this.Acceleration = acceleration;
            // Strength acts as a percentage. Life 2 with pow 50 gives Lifetime 2 × 50/100 = 1.
            // Scale 0.3 with pow 100 gives Scale 0.3 × 100/200 = 0.15, so full strength draws at
            // half the picked scale.
            this.Lifetime = life * pow/100;

            this.Scale = scale * pow / 200;
            this.RotationSpeed = rotationSpeed;
            this.Color = pColor;
            this.Flickers = flickers;
            this.InitialHeadingLow = initialHeadingLow;
            this.InitialHeadingHigh = initialHeadingHigh;
            this.Interval = 0;
            this.Explosion1Trail = explosion1Trail;
            this.Explosion2Trail = explosion2Trail;
            this.Texture = texture;

            // Reset the time to zero (just initialized).
            this.TimeSinceStart = 0.0f;

            // Set a random initial rotation
            this.Rotation = Game1.RandomBetween(0.0f, MathHelper.TwoPi);
        }

        /// <summary>
        /// Update the particle according to the time that has elapsed.
        /// </summary>
        public void Update(float dt)
        {
            // Update velocity
            Velocity += Acceleration * dt;

            // Update Position
            Position += Velocity * dt;

            // Update the rotation
            Rotation += RotationSpeed * dt;

            // Update the age
            TimeSinceStart += dt;
        }
    }
}
