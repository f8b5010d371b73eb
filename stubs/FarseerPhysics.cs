// Stand-in for Farseer Physics 2 (FarseerGames.FarseerPhysics), which no package registry serves: a
// small working replacement with only the members the game calls. Bodies are circles that move
// under gravity, force and torque. Every geom in the game has CollisionEnabled false, so there is
// no collision detection here: geoms only carry that flag.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics
{
    public class PhysicsSimulator
    {
        private Vector2 gravity;
        private List<Body> bodies = new List<Body>();

        public PhysicsSimulator(Vector2 gravity)
        {
            this.gravity = gravity;
            Enabled = true;
        }

        /// <summary>
        /// Collision settings; kept, though no collisions are detected.
        /// </summary>
        public int MaxContactsToDetect { get; set; }
        public float BiasFactor { get; set; }

        public bool Enabled { get; set; }

        internal void Add(Body body)
        {
            bodies.Add(body);
        }

        /// <summary>
        /// Moves every enabled body by dt and clears the force and torque applied since the last
        /// step. Nothing moves while the simulator is disabled.
        /// </summary>
        public void Update(float dt)
        {
            if (!Enabled)
            {
                return;
            }

            foreach (Body body in bodies)
            {
                if (body.Enabled)
                {
                    body.Integrate(gravity, dt);
                }
            }
        }

        public void Clear()
        {
            bodies.Clear();
        }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body
    {
        private float mass;
        private float momentOfInertia;
        private Vector2 linearVelocity;
        private Vector2 force;
        private float rotation;
        private float angularVelocity;
        private float torque;

        internal Body(float radius, float mass)
        {
            this.mass = mass;
            // A solid disc: I = m r^2 / 2.
            momentOfInertia = mass * radius * radius / 2;
            Enabled = true;
        }

        public Vector2 Position { get; set; }

        public Vector2 LinearVelocity
        {
            get { return linearVelocity; }
        }

        public bool Enabled { get; set; }

        public void ApplyForce(Vector2 amount)
        {
            force += amount;
        }

        public void ApplyTorque(float amount)
        {
            torque += amount;
        }

        public void ResetDynamics()
        {
            linearVelocity = Vector2.Zero;
            angularVelocity = 0;
            force = Vector2.Zero;
            torque = 0;
        }

        internal void Integrate(Vector2 gravity, float dt)
        {
            linearVelocity += (gravity + force / mass) * dt;
            Position += linearVelocity * dt;
            angularVelocity += torque / momentOfInertia * dt;
            rotation += angularVelocity * dt;
            force = Vector2.Zero;
            torque = 0;
        }
    }
}

namespace FarseerGames.FarseerPhysics.Collisions
{
    public class Geom
    {
        internal Geom()
        {
            CollisionEnabled = true;
        }

        public bool CollisionEnabled { get; set; }
    }
}

namespace FarseerGames.FarseerPhysics.Factories
{
    public class BodyFactory
    {
        private static BodyFactory instance = new BodyFactory();

        public static BodyFactory Instance
        {
            get { return instance; }
        }

        public Body CreateCircleBody(PhysicsSimulator physicsSimulator, float radius, float mass)
        {
            Body body = new Body(radius, mass);
            physicsSimulator.Add(body);
            return body;
        }
    }

    public class GeomFactory
    {
        private static GeomFactory instance = new GeomFactory();

        public static GeomFactory Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The geom takes no part in any collision here, so it keeps neither the body's outline
        /// nor numberOfEdges.
        /// </summary>
        public Geom CreateCircleGeom(PhysicsSimulator physicsSimulator, Body body, float radius, int numberOfEdges)
        {
            return new Geom();
        }
    }
}
