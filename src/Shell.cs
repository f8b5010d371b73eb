/*
 * Shell is a mutable record that bundles a Farseer physics Body and Geom with the settings for one
 * launched shell: launch angle and power, timing, and two separate explosion stages, whose fields
 * end in 1 and 2. Each field has a plain get/set property with no checks, so a caller can set
 * values one at a time or fill nearly all of them through InitializeShell. InitializeShell leaves
 * the two origin vectors alone, so those must be set through ShellOrigin1 and ShellOrigin2.
 * Nothing here reads these values; they only take effect where other code reads them.
 */
using System;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Collisions;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace _4thOfJuly {
    // holds various shell parameters
    public class Shell {

        /// <summary>
        /// The body and geometry are kept as the references passed in; this class neither creates
        /// them nor adds them to a physics simulator.
        /// </summary>
        Body shellBody;
        Geom shellGeom;

        /// <summary>
        /// The dead flag and the two times are stored side by side, but nothing here keeps them
        /// consistent; setting ShellDead does not change ShellDeadTime.
        /// </summary>
        bool shellDead;
        TimeSpan shellDeadTime;
        TimeSpan nextShellTime;

        /// <summary>
        /// Each setting ending in 1 belongs to the first explosion stage and its twin ending in 2
        /// to the second stage, so a change to one stage has to be repeated for the other.
        /// </summary>
        Color shellExplosionColor1;
        Color shellExplosionColor2;

        float shellAngle;
        float shellLaunchPow;

        int shellExplosionCount1;
        int shellExplosionCount2;

        float shellExplosionForce1;
        float shellExplosionForce2;
        float shellExplosionLife1;
        float shellExplosionLife2;

        float shellPow1;
        float shellPow2;

        Color shellColor;

        bool shellExplosionFlicker1;
        bool shellExplosionFlicker2;

        float shellExplosionErratic1;
        float shellExplosionErratic2;
        float shellSize;

        /// <summary>
        /// Textures are stored as name strings, not loaded Texture2D objects, so turning a name
        /// into a texture is left to the code that reads it.
        /// </summary>
        string shellFlashTexture;
        string shellTrailTexture;
        string shellExplosionTexture1;
        string shellExplosionTexture2;

        /// <summary>
        /// InitializeShell never assigns these, so a new Shell has Vector2.Zero here, and a reused
        /// Shell keeps whatever was last set through ShellOrigin1 or ShellOrigin2.
        /// </summary>
        Vector2 shellOrigin1;
        Vector2 shellOrigin2;
        
        bool isUserShell;
        bool isMegaShell;
        
        bool explosion1Trail;
        bool explosion2Trail;

        /// <summary>
        /// Each stage has a low and a high heading bound, and no check keeps Low at or below High;
        /// for example, Low 3 and High 1 are stored as given.
        /// </summary>
        float explosionInitialHeadingLow1;
        float explosionInitialHeadingHigh1;
        float explosionInitialHeadingLow2;
        float explosionInitialHeadingHigh2;
        
        /// <summary>
        /// Every property passes straight through to its field, so null references, negative counts
        /// or negative lifetimes are accepted without complaint.
        /// </summary>
        public Body ShellBody { get { return shellBody; } set { shellBody = value; } }
        public Geom ShellGeom { get { return shellGeom; } set { shellGeom = value; } }

        public bool ShellDead { get { return shellDead; } set { shellDead = value; } }
        public TimeSpan ShellDeadTime { get { return shellDeadTime; } set { shellDeadTime = value; } }
        public TimeSpan NextShellTime { get { return nextShellTime; } set { nextShellTime = value; } }

        public Color ShellExplosionColor1 { get { return shellExplosionColor1; } set { shellExplosionColor1 = value; } }
        public Color ShellExplosionColor2 { get { return shellExplosionColor2; } set { shellExplosionColor2 = value; } }

        public float ShellAngle { get { return shellAngle; } set { shellAngle = value; } }
        public float ShellLaunchPow { get { return shellLaunchPow; } set { shellLaunchPow = value; } }

        public int ShellExplosionCount1 { get { return shellExplosionCount1; } set { shellExplosionCount1 = value; } }
        public int ShellExplosionCount2 { get { return shellExplosionCount2; } set { shellExplosionCount2 = value; } }

        public float ShellExplosionForce1 { get { return shellExplosionForce1; } set { shellExplosionForce1 = value; } }
        public float ShellExplosionForce2 { get { return shellExplosionForce2; } set { shellExplosionForce2 = value; } }
        public float ShellExplosionLife1 { get { return shellExplosionLife1; } set { shellExplosionLife1 = value; } }
        public float ShellExplosionLife2 { get { return shellExplosionLife2; } set { shellExplosionLife2 = value; } }

        public float ShellPow1 { get { return shellPow1; } set { shellPow1 = value; } }
        public float ShellPow2 { get { return shellPow2; } set { shellPow2 = value; } }

        public Color ShellColor { get { return shellColor; } set { shellColor = value; } }

        public bool ShellExplosionFlicker1 { get { return shellExplosionFlicker1; } set { shellExplosionFlicker1 = value; } }
        public bool ShellExplosionFlicker2 { get { return shellExplosionFlicker2; } set { shellExplosionFlicker2 = value; } }

        public float ShellExplosionErratic1 { get { return shellExplosionErratic1; } set { shellExplosionErratic1 = value; } }
        public float ShellExplosionErratic2 { get { return shellExplosionErratic2; } set { shellExplosionErratic2 = value; } }
        public float ShellSize { get { return shellSize; } set { shellSize = value; } }

        public string ShellFlashTexture { get { return shellFlashTexture; } set { shellFlashTexture = value; } }
        public string ShellTrailTexture { get { return shellTrailTexture; } set { shellTrailTexture = value; } }
        public string ShellExplosionTexture1 { get { return shellExplosionTexture1; } set { shellExplosionTexture1 = value; } }
        public string ShellExplosionTexture2 { get { return shellExplosionTexture2; } set { shellExplosionTexture2 = value; } }

        public Vector2 ShellOrigin1 { get { return shellOrigin1; } set { shellOrigin1 = value; } }
        public Vector2 ShellOrigin2 { get { return shellOrigin2; } set { shellOrigin2 = value; } }

        public bool IsUserShell { get { return isUserShell; } set { isUserShell = value; } }
        public bool IsMegaShell { get { return isMegaShell; } set { isMegaShell = value; } }

        public bool Explosion1Trail { get { return explosion1Trail; } set { explosion1Trail = value; } }
        public bool Explosion2Trail { get { return explosion2Trail; } set { explosion2Trail = value; } }

        public float ExplosionInitialHeadingLow1 { get { return explosionInitialHeadingLow1; } set { explosionInitialHeadingLow1 = value; } }
        public float ExplosionInitialHeadingHigh1 { get { return explosionInitialHeadingHigh1; } set { explosionInitialHeadingHigh1 = value; } }
        public float ExplosionInitialHeadingLow2 { get { return explosionInitialHeadingLow2; } set { explosionInitialHeadingLow2 = value; } }
        public float ExplosionInitialHeadingHigh2 { get { return explosionInitialHeadingHigh2; } set { explosionInitialHeadingHigh2 = value; } }

        /// <summary>
        /// Arguments bind by position, and the order differs from the field order: launch power
        /// comes before angle, headings before trail flags, and textures last. Many neighbouring
        /// parameters share a type, such as float or bool, so swapping two of them still compiles
        /// and silently mixes up settings.
        /// </summary>
        public void InitializeShell(Body shellBody, Geom shellGeom, bool shellDead, TimeSpan shellDeadTime, TimeSpan nextShellTime, Color shellExplosionColor1, Color shellExplosionColor2, float shellLaunchPow, float shellAngle, int shellExplosionCount1, int shellExplosionCount2, float shellExplosionForce1, float shellExplosionForce2, float shellExplosionLife1, float shellExplosionLife2, float shellPow1, float shellPow2, Color shellColor, bool shellExplosionFlicker1, bool shellExplosionFlicker2, float shellExplosionErratic1, float shellExplosionErratic2, float shellSize, bool isUserShell,bool isMegaShell, float initialExplosionHeadingLow1, float initialExplosionHeadingHigh1, float initialExplosionHeadingLow2, float initialExplosionHeadingHigh2, bool explosion1Trail, bool explosion2Trail, string flareTexture, string shellTrailTexture, string shellExplosionTexture1, string shellExplosionTexture2) {
            // The parameters have the same names as the fields, so each assignment goes through
            // the capitalised property to reach the field. A bare shellBody = shellBody would only
            // assign the parameter to itself.
            ShellBody = shellBody;
            ShellGeom = shellGeom;

            ShellDead = shellDead;
            ShellDeadTime = shellDeadTime;
            NextShellTime = nextShellTime;

            ShellExplosionColor1 = shellExplosionColor1;
            ShellExplosionColor2 = shellExplosionColor2;

            ShellLaunchPow = shellLaunchPow;
            ShellAngle = shellAngle;

            ShellExplosionCount1 = shellExplosionCount1;
            ShellExplosionCount2 = shellExplosionCount2;

            ShellExplosionForce1 = shellExplosionForce1;
            ShellExplosionForce2 = shellExplosionForce2;
            ShellExplosionLife1 = shellExplosionLife1;
            ShellExplosionLife2 = shellExplosionLife2;

            ShellPow1 = shellPow1;
            ShellPow2 = shellPow2;
            
            ShellColor = shellColor;

            ShellExplosionFlicker1 = shellExplosionFlicker1;
            ShellExplosionFlicker2 = shellExplosionFlicker2;
            ShellExplosionErratic1 = shellExplosionErratic1;
            ShellExplosionErratic2 = shellExplosionErratic2; 
            ShellSize = shellSize;

            IsUserShell = isUserShell;
            IsMegaShell = isMegaShell;

            ExplosionInitialHeadingLow1 = initialExplosionHeadingLow1;
            ExplosionInitialHeadingHigh1 = initialExplosionHeadingHigh1;
            ExplosionInitialHeadingLow2 = initialExplosionHeadingLow2;
            ExplosionInitialHeadingHigh2 = initialExplosionHeadingHigh2;

            // These two lines use this. to write the fields directly rather than go through the
            // properties. The result is the same, because the Explosion1Trail and Explosion2Trail
            // setters do nothing more.
            this.explosion1Trail = explosion1Trail;
            this.explosion2Trail = explosion2Trail;

            // The flareTexture parameter fills the flash texture slot, so a caller looking for a
            // flare setting should pass that name here.
            ShellFlashTexture = flareTexture;
            ShellTrailTexture = shellTrailTexture;
            ShellExplosionTexture1 = shellExplosionTexture1;
            // The method ends without touching either origin vector. Calling it again on a reused
            // Shell overwrites every other setting but keeps the old origins.
            ShellExplosionTexture2 = shellExplosionTexture2;
        }
    }
}
