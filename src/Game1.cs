/*
 * Runs a fireworks show on a 1280x720 screen as an XNA game. It moves through a timed splash, a
 * pulsing press-start screen, a start menu and the live show, which has a pause menu. Fifty pooled
 * Farseer circle bodies act as shells: Update relaunches dead shells whose slot index is below the
 * current fireworks count, makes each live shell trail smoke, and once a shell falls fast enough
 * adds explosion, flash and background smoke particles plus crowd and blast cues. The particle
 * systems are game components, so they advance only when base.Update runs, and Update skips that
 * while paused. Each button press check compares the pad state against lastGPS, which Update
 * stores at its end.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace _4thOfJuly
{
    /// <summary>
    /// Keeps all state for the splash, menus and show in fields. The string gameMode picks which
    /// update and draw pair runs. Inside the show, the flags isStartScreen, isStartMenu, isPaused,
    /// showControls, showHowTo and showFullVersion pick which overlay Draw adds and which input
    /// block Update applies.
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        private GraphicsDeviceManager graphics;
        /// <summary>
        /// Shared by every drawing step in this class and exposed through the SpriteBatch property;
        /// each drawing section opens and closes its own Begin/End pair, so no batch stays open
        /// between sections.
        /// </summary>
        private SpriteBatch spriteBatch;
        /// <summary>
        /// Steps all fifty shell bodies. UpdateRandomShow advances it only while the show is not
        /// paused, so shells freeze in mid-air behind the pause menu.
        /// </summary>
        private FarseerGames.FarseerPhysics.PhysicsSimulator PhysicsSimulator;

        /// <summary>
        /// The pad that controls the show. The default value is PlayerIndex.One, and it is replaced
        /// by whichever pad pressed Start or A on the splash or press-start screen; state reads,
        /// vibration and the sign-in lookups all use it.
        /// </summary>
        private PlayerIndex playerIndex = new PlayerIndex();
        /// <summary>
        /// gps is this update's state of the controlling pad and lastGPS is the previous one. A
        /// press counts only when a button is down in gps and up in lastGPS, so holding a button
        /// does not repeat a toggle or menu action.
        /// </summary>
        private GamePadState gps;
        private GamePadState lastGPS;

        /// <summary>
        /// Last seen state of each of the four pads, indexed by counter in the pad loops, so the
        /// splash and press-start screens can detect a fresh press on any pad rather than only the
        /// controlling one.
        /// </summary>
        GamePadState[] lgps = new GamePadState[4];

        /// <summary>
        /// Index into lgps while looping over the four pads; each loop resets it to 0 before
        /// starting so pad One maps to slot 0.
        /// </summary>
        int counter;
        
        /// <summary>
        /// Built from the project's audio files in Initialize; audioEngine.Update runs at the end
        /// of every Update so cues, category volumes and positioned sounds keep advancing.
        /// </summary>
        AudioEngine audioEngine;
        /// <summary>
        /// Replaced with a fresh bank when the splash ends, so any cue or category fetched from the
        /// old bank is fetched again at that point.
        /// </summary>
        SoundBank soundBank;
        WaveBank waveBank;

        /// <summary>
        /// Shared generator behind RandomBetween and the static Random property; the instance field
        /// r below is a second, separate generator used for many integer rolls.
        /// </summary>
        static Random random = new Random();

        /// <summary>
        /// One emitter serves every positioned cue: its position is set just before each PlayCue
        /// call, so the order of those assignments decides where each sound appears.
        /// </summary>
        AudioEmitter emitter1;
        /// <summary>
        /// Placed in Initialize at the screen centre, 20 units out, so cues pan by the emitter's x
        /// position and the sign of its z.
        /// </summary>
        AudioListener listener1;
        /// <summary>
        /// Volume groups for menu sounds, fireworks and crowd. The pause menu sets the fireworks
        /// and crowd groups from their percentage settings, and many menu actions set the menu
        /// group back to full.
        /// </summary>
        AudioCategory catMenu;
        AudioCategory catFireworks;
        AudioCategory catCrowd;

        Cue Mortar;
        /// <summary>
        /// Looping previews for the pause menu: the crowd cue plays while the crowd volume item is
        /// selected and the mortar cue while the fireworks volume item is selected.
        /// </summary>
        Cue cueCrowdMenu;
        Cue cueMortarMenu;

        /// <summary>
        /// Read-only views for other code: the batch, the left rumble level, and the background
        /// brightness scaled from 0–255 to 0–1, so a bgBrightness of 150 reads as about 0.588.
        /// </summary>
        public SpriteBatch SpriteBatch { get { return this.spriteBatch; } }
        public float RumbleAmount { get { return rumbleAmountLeft; } }
        public float BGBrightness { get { return bgBrightness / 255f; } }
        Random r = new Random();

        private Texture2D bg1;
        private Texture2D bgBlack;
        private Texture2D titleHD;

        /// <summary>
        /// Each texture is paired with an origin vector. Most origins are the centre, while the
        /// slider, ticker, arrow and button origins are bottom-centre, so their draw position marks
        /// their bottom edge.
        /// </summary>
        private Texture2D flare;
        private Vector2 flareO;
        private Texture2D flare2;
        private Vector2 flare2O;
        private Texture2D flare3;
        private Vector2 flare3O;

        private Texture2D arrow;
        private Vector2 arrowO;

        private Texture2D tube;
        private Vector2 tubeO;

        private Texture2D redBox;
        private Vector2 redBoxO;

        private Texture2D sliderBG;
        private Vector2 sliderBGO;
        private Texture2D slider;
        private Vector2 sliderO;
        private Texture2D sliderTrial;
        private Vector2 sliderTrialO;

        private Texture2D menuBG;
        private Vector2 menuBGO;
        /// <summary>
        /// Overlay switches. When one is set, Draw lays its picture over a dimmed screen, and
        /// Update treats B as the close button for it instead of a menu action.
        /// </summary>
        private bool showControls = false;
        private bool showHowTo = false;
        private bool showFullVersion = false;
        private Texture2D controls;
        private Vector2 controlsO;
        private Texture2D howto;
        private Vector2 howtoO;
        private Texture2D fullversion;
        private Vector2 fullversionO;
        private Texture2D menuBGBlack;
        private Vector2 menuBGBlackO;
        private Texture2D ticker;
        private Vector2 tickerO;

        private Texture2D bA;
        private Vector2 bAO;
        private Texture2D bB;
        private Vector2 bBO;
        private Texture2D bX;
        private Vector2 bXO;
        private Texture2D bY;
        private Vector2 bYO;
        private Texture2D bRS;
        private Vector2 bRSO;

        /// <summary>
        /// Colour filters toggled during the show by B, A, X, Y and the right shoulder. When any is
        /// set, relaunched shells take both burst colours only from the set ones; when none is set,
        /// they choose from all five.
        /// </summary>
        private bool isRed = false;
        private bool isGreen = false;
        private bool isBlue = false;
        private bool isYellow = false;
        private bool isWhite = false;

        /// <summary>
        /// Zero until the first splash update stores the real time; the time elapsed since then
        /// drives the fade and the switch to the show after nine seconds.
        /// </summary>
        private TimeSpan splashStartTime;
        /// <summary>
        /// Tint for the splash logo, recomputed each splash update; with additive drawing its grey
        /// level acts as the logo's brightness.
        /// </summary>
        private Color splashColor;
        private Texture2D daltetec;
        private Vector2 daltetecO;

        /// <summary>
        /// Asset names under the locations folder, indexed by currentBGImage. bgNames holds the
        /// on-screen label for the same index, so both arrays must keep the same order and the same
        /// length (17 each).
        /// </summary>
        String[] bgImages = new String[]{
            "Franschhoek-South_Africa",
            "Sequim-Washington",
            "New_York_City-New_York",
            "Los_Angeles-California",
            "Singapore-Asia",
            "San_Diego-California",
            "Shanghai-China",
            "Vancouver-Canada",
            "Montreal-Canada",
            "London-England",
            "Denver-Colorado",
            "Hong_Kong-China",
            "Sydney-Australia",
            "Country",
            "Ocean",
            "Aurora_Borealis",
            "Black"};
        String[] bgNames = new String[]{
            "Franschhoek, South Africa",
            "Sequim, Washington",
            "New York City, New York",
            "Los Angeles, California",
            "Singapore, Asia",
            "San Diego, California",
            "Shanghai, China",
            "Vancouver, Canada",
            "Montreal, Canada",
            "London, England",
            "Denver, Colorado",
            "Hong Kong, China",
            "Sydney, Australia",
            "Mountain Scene",
            "Ocean Scene",
            "Aurora Borealis",
            "Black Scene"};

        /// <summary>
        /// Alpha of the backdrop name label. It is set to 255 whenever the backdrop changes and
        /// multiplied by 0.995 every unpaused update, so it falls below 1 and draws fully clear
        /// after roughly 1100 updates.
        /// </summary>
        private float bgLabelFade = 255f;

        /// <summary>
        /// Count of live user-launched shells with either power above 90. Full-version raised-stick
        /// launches stop at 7, and the window title shows this count.
        /// </summary>
        private int numUserShells;

        /// <summary>
        /// Backdrop alpha from 0 to 255. It moves by 0.5 per update while D-pad up or down is held,
        /// so a full sweep takes 510 updates.
        /// </summary>
        private float bgBrightness = 150f;

        /// <summary>
        /// Trial state this update and last update; Update compares the two so it resets the
        /// affected settings only once, on the update where the license state changes.
        /// </summary>
        private bool isTrial;
        private bool lastIsTrial;
        /// <summary>
        /// isStartScreen is the Press Start screen and isStartMenu is the main menu. Both sit on
        /// top of the running show, so shells keep launching behind them.
        /// </summary>
        private bool isStartScreen = false;
        private bool isStartMenu = false;
        private bool isPaused = false;
        /// <summary>
        /// Built up by explosions by ShellPow1/100 each while below 4.5, and lowered by 0.03 per
        /// unpaused update. The left value also drives the background flash in Draw.
        /// </summary>
        private float rumbleAmountLeft = 0f;
        private float rumbleAmountRight = 0f;
        /// <summary>
        /// Fractional launch-frequency level, from 0 to about 50 (about 6 in the trial).
        /// numberOfFireworks is its whole part and is the number of low shell slots that relaunch
        /// on their own.
        /// </summary>
        private float fireworksAdjustment = 0f;
        private int numberOfFireworks = 0;
        /// <summary>
        /// Alpha of the launch-frequency slider GUI. Holding a trigger raises it, and each unpaused
        /// update multiplies it by 0.99.
        /// </summary>
        private float sliderBrightness = 0f;
        /// <summary>
        /// backColor rises with each explosion and falls by 0.05 per update; it is always clamped
        /// to the range 0 to maxBackColor.
        /// </summary>
        private float backColor = 0f;
        private float maxBackColor = 0f;
        /// <summary>
        /// Pause-menu settings kept as floats: the whole part is the setting (frequency 0–3,
        /// backdrop interval 0–300 seconds) and the fraction carries the progress of a held D-pad
        /// toward the next step.
        /// </summary>
        private float menuFrequencyFloat = 0f;
        private float menuBackgroundFloat = 0f;

        /// <summary>
        /// font4 draws normal menu rows and the GUI text, font2 draws the selected row and the help
        /// line, and font3 draws the menu titles.
        /// </summary>
        SpriteFont font1;
        SpriteFont font2;
        SpriteFont font3;
        SpriteFont font4;

        /// <summary>
        /// Index into bgImages and bgNames of the backdrop now loaded into bg1.
        /// </summary>
        private int currentBGImage = 0;
        /// <summary>
        /// The last index of the 17 backdrops; the full version's D-pad wraps between it and 0.
        /// </summary>
        int lastBGImageIndex = 16;

        /// <summary>
        /// Seconds left before a random backdrop change. It is reset to the interval after each
        /// change and whenever the interval setting is edited.
        /// </summary>
        private float TimeTillBGChange = 0f;

        /// <summary>
        /// Counts unpaused updates; on every sixteenth one the random frequency feature may nudge
        /// fireworksAdjustment.
        /// </summary>
        int rSlide = 0;

        /// <summary>
        /// Static so the particle systems can be reached as Game1 members; the instances are
        /// created and added to Components in Initialize.
        /// </summary>
        public static SmokeTrailParticleSystem smokeTrail;
        /// How long between smoke puffs?
        const float TimeBetweenBGSmokePuffs = 0.01F;
        /// <summary>
        /// Starting countdown for each shell's smoke timer; 0 makes the first eligible update add a
        /// puff at once.
        /// </summary>
        float defTimeTillPuff = 0.0F;
        /// How long between smoke puffs?
        List<float> TimeBetweenSmokeTrailPuffs = new List<float>(55);
        /// time until the next smoke puff is added
        List<float> timeTillPuff = new List<float>(55);
        /// <summary>
        /// Default smoke interval per shell in seconds. At the 5 ms step the countdown goes below
        /// zero about every fifth update, so a moving shell leaves a puff roughly every 25 ms.
        /// </summary>
        float defTimeBetweenSmokeTrailPuffs = 0.02F;


        /// <summary>
        /// Default values copied into each shell's explosion timer slots by LoadContent.
        /// </summary>
        float defTimeTillExplosionPuff = 0.0F;
        /// How long between smoke puffs?
        List<float> TimeBetweenExplosionTrailPuffs = new List<float>(55);
        /// time until the next smoke puff is added
        List<float> timeTillExplosionPuff = new List<float>(55);
        float defTimeBetweenExplosionTrailPuffs = 0.05F;


        /// <summary>
        /// Background smoke: UpdateBGSmoke adds one faint particle here at each burst.
        /// </summary>
        public static BGSmokeParticleSystem bgSmoke;

        /// <summary>
        /// Receives both bursts of every exploding shell through UpdateExplosionTrail.
        /// </summary>
        public static ExplosionParticleSystem explosionTrail;


        /// <summary>
        /// Receives one flash particle per burst through UpdateFlashTrail.
        /// </summary>
        public static FlashParticleSystem flashTrail;

        /// <summary>
        /// Pool of 50 shells reused for the whole run. A shell is live while ShellDead is false;
        /// otherwise it is parked at (-100,-100) with its body disabled until relaunched.
        /// </summary>
        private Shell[] shells = new Shell[50];
        /// <summary>
        /// Minimum gap in milliseconds between left-shoulder launches. lastManualTime starts 10
        /// seconds before zero, so the first press is never blocked.
        /// </summary>
        private int timeBetweenManuals = 100;
        private TimeSpan lastManualTime = new TimeSpan(0, 0, -10);

        /// <summary>
        /// Minimum gap between mega shells, 10 seconds. lastMegaTime also starts 10 seconds before
        /// zero, so a mega shell can be fired right away.
        /// </summary>
        private int timeBetweenMegas = 10000;
        private TimeSpan lastMegaTime = new TimeSpan(0, 0, -10);

        /// <summary>
        /// Per-shell value that moves by wiggleRate each update and turns around once it passes 1
        /// or -1; wiggleDir holds the current sign.
        /// </summary>
        private float[] wigglePos = new float[50];
        private float[] wiggleDir = new float[50];
        private float[] wiggleRate = new float[50];

        /// <summary>
        /// Selects the update and draw pair. It starts in the splash mode and HandleSplashScreen
        /// switches it once to randomShow; no code here switches it back.
        /// </summary>
        private String gameMode = "splashDALTETEC";

        /// <summary>
        /// Alpha of the Press Start text times 255, moved by 1.05 on each Draw call from 355 down
        /// to -200 and back. Color clamps alpha to 0..1, so the text holds solid above 255 and
        /// stays hidden below 0.
        /// </summary>
        private float pressStartLevel = 355f;
        private int pressStartDir = -1;
        private float pressStartChange = 1.05f;

        /// <summary>
        /// Keeps the title art on the press-start screen until the Press Start pulse first reaches
        /// its low point; later cycles show only the text.
        /// </summary>
        private bool isFirstFadeOut = true;

        /// <summary>
        /// Last whole value seen by whichever menu stepper ran last, so a move sound plays only
        /// when that whole value changes. It is shared by every stepper, so moving to another item
        /// can make that item's first step sound even with no change.
        /// </summary>
        private int lastInt = -1;
        /// <summary>
        /// Last whole fireworks-volume percentage that was applied; the category volumes are set
        /// again only when the whole value differs.
        /// </summary>
        private int lastFireworksInt = 100;

        /// <summary>
        /// Vibration setting: the whole part of menuRumbleFloat is 1 for on and 0 for off, and
        /// isRumbleOn mirrors it. The trial forces both off.
        /// </summary>
        private float menuRumbleFloat = 1f;
        private bool isFirstRumbleChange = true;
        private bool isRumbleOn = true;

        private bool isFirstFireworksVolumeChange = true;
        /// <summary>
        /// Fireworks volume in percent, from 0 to 100.9; the menu shows the whole part, and Off
        /// below 1.
        /// </summary>
        private float fireworksVolume = 100f;

        private bool isFirstCrowdVolumeChange = true;
        /// <summary>
        /// Crowd volume in percent, from 0 to 100.9, with isCrowdOn and lastCrowdInt following it.
        /// It starts at 50 and is forced to 0 in the trial.
        /// </summary>
        private float crowdVolume = 50f;
        private bool isCrowdOn = true;
        private int lastCrowdInt = 50;

        /// <summary>
        /// Selected pause-menu item from 1 to 11, plus the float that carries held-D-pad progress.
        /// isFirstChange marks that the next press should jump a whole item at once.
        /// </summary>
        private int menuSelection = 1;
        private float menuSelectionFloat = 1f;
        private bool isFirstChange = true;

        /// <summary>
        /// Pause-menu rows are centred on y = i*38+100, so item 1 sits at 138 and item 11 at 518.
        /// </summary>
        int menuSpacing = 38;
        int menuTop = 100;

        /// <summary>
        /// Main menu rows are centred on y = i*50+250 (plus 10 in the full version), so the trial's
        /// six rows span 300 to 550.
        /// </summary>
        private int startMenuSelection = 1;
        private float startMenuSelectionFloat = 1f;
        private bool isFirstStartMenuChange = true;
        int startMenuTop = 250;
        int startMenuSpacing = 50;

        /// <summary>
        /// Background flash strength in percent, from 0 to 100.9, starting at 25. isBackFlash turns
        /// off when its whole part is 0, and Draw then clears to plain black.
        /// </summary>
        private bool isBackFlash = true;
        private float backFlashFloat = 25f;
        private bool isFirstBackFlashChange = true;

        private bool isFirstFrequencyChange = true;

        private bool isFirstBackgroundChange = true;

        /// <summary>
        /// GUI setting: the whole part 1 means on. The splash ends with the GUI off, and Start The
        /// Show turns it on.
        /// </summary>
        private float menuGUIFloat = 1f;
        private bool isFirstGUIChange = true;
        private bool isGUIOn = true;
        
        /// <summary>
        /// Asks for a 1280x720 full-screen back buffer with vsync and a fixed 5 ms step, so Update
        /// is scheduled 200 times a second. Every per-update rate in this class (fades, menu
        /// steppers, rumble decay) is counted in those steps.
        /// </summary>
        public Game1()
            : base()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.SynchronizeWithVerticalRetrace = true;
            this.TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 5);
            this.IsFixedTimeStep = true;
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 720;
            graphics.IsFullScreen = true;
        }

        protected override void Initialize()
        {
            // Creates the physics world with the given gravity vector. UpdateRandomShow also
            // pushes each live shell down by 5 every update.
            PhysicsSimulator = new FarseerGames.FarseerPhysics.PhysicsSimulator(new Vector2(0.1f, 0.1f));

            PhysicsSimulator.MaxContactsToDetect = 2;

            // Each particle system is added to Components, so base.Update steps it and base.Draw
            // renders it after the mode's own drawing. The static fields let the spawn helpers
            // below reach them.
            bgSmoke = new BGSmokeParticleSystem(this, 20);
            Components.Add(bgSmoke);

            smokeTrail = new SmokeTrailParticleSystem(this, 2000);
            Components.Add(smokeTrail);

            explosionTrail = new ExplosionParticleSystem(this, 20);
            Components.Add(explosionTrail);

            flashTrail = new FlashParticleSystem(this, 25);
            Components.Add(flashTrail);

            // Loads the engine settings, wave bank and sound bank from the Content folder; the
            // sound bank is loaded again when the splash ends.
            audioEngine = new AudioEngine(@"Content\fireworks.xgs");
            waveBank = new WaveBank(audioEngine, @"Content\Wave Bank.xwb");
            soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");

            emitter1 = new AudioEmitter();
            listener1 = new AudioListener();
            // Puts the listener at the screen centre (640, 360) and 20 units out, matching the
            // coordinates that shell positions use.
            listener1.Position = new Vector3(graphics.PreferredBackBufferWidth / 2, graphics.PreferredBackBufferHeight / 2, 20);

            // These category and cue handles are fetched again in HandleSplashScreen after the
            // sound bank is rebuilt.
            catCrowd = audioEngine.GetCategory("Crowd");
            catFireworks = audioEngine.GetCategory("Fireworks");
            catMenu = audioEngine.GetCategory("Menu");

            cueCrowdMenu = soundBank.GetCue("crowdMenu");
            cueMortarMenu = soundBank.GetCue("MortarMenu");

            // Hooks the gamer services to this window and starts them; Update pumps
            // GamerServicesDispatcher every update, which the Guide, sign-in and message box calls
            // depend on.
            GamerServicesDispatcher.WindowHandle = Window.Handle;
            GamerServicesDispatcher.Initialize(Services);

            base.Initialize();
        }



        protected override void LoadContent()
        {
            // Everything loaded here is used by the draw methods, so LoadContent must run before
            // the first Draw, which the Game base class ensures.
            spriteBatch = new SpriteBatch(GraphicsDevice);
            font1 = Content.Load<SpriteFont>("font1");
            font2 = Content.Load<SpriteFont>("font2");
            font3 = Content.Load<SpriteFont>("font3");
            font4 = Content.Load<SpriteFont>("font4");

            PhysicsSimulator.Enabled = true;
            PhysicsSimulator.BiasFactor = 0.7f;

            // Fills one timer slot per shell (50 in all). UpdateSmokeTrail indexes timeTillPuff
            // and TimeBetweenSmokeTrailPuffs by shell index, so the lists must be filled before
            // the show starts updating.
            for (int x = 0; x < 50; x++)
            {
                TimeBetweenSmokeTrailPuffs.Add(defTimeBetweenSmokeTrailPuffs);
                timeTillPuff.Add(defTimeTillPuff);
                TimeBetweenExplosionTrailPuffs.Add(defTimeBetweenExplosionTrailPuffs);
                timeTillExplosionPuff.Add(defTimeTillExplosionPuff);
            }

            for (int x = 0; x <= 49; x++)
            {
                    // Radius from 1 to 5, shared by this shell's texture, body and geom.
                    float texturesize = RandomBetween(1f, 5f);

                    Texture2D explosiontexture = DrawingHelper.CreateCircleTexture(spriteBatch.GraphicsDevice, (int)texturesize, Color.White, Color.White);
                    Vector2 explosionorigin = new Vector2(explosiontexture.Width / 2f, explosiontexture.Height / 2f);

                    // Each body starts parked off-screen at (-100,-100) and disabled, with its
                    // geom not colliding, so shells pass through each other and stay still until
                    // their first launch.
                    FarseerGames.FarseerPhysics.Dynamics.Body shellBody = FarseerGames.FarseerPhysics.Factories.BodyFactory.Instance.CreateCircleBody(PhysicsSimulator, texturesize, 1);
                    shellBody.Position = new Vector2(-100, -100);

                    FarseerGames.FarseerPhysics.Collisions.Geom shellGeom = FarseerGames.FarseerPhysics.Factories.GeomFactory.Instance.CreateCircleGeom(PhysicsSimulator, shellBody, texturesize, 10);

                    shellBody.Enabled = false;
                    shellGeom.CollisionEnabled = false;

                    bool shellDead = true;
                    System.TimeSpan shellDeadTime = new System.TimeSpan(0, 0, 0, 0, 0);
                    // r.Next(7000) gives 0 to 6999, so each shell's first automatic launch waits
                    // between 2 and about 9 seconds after its dead time of zero. The waits grow
                    // during the splash, so the launches do not fall inside it.
                    System.TimeSpan nextShellTime = new System.TimeSpan(0, 0, 0, 0, r.Next(7000) + 2000);
                    // These are only starting values; every relaunch in UpdateRandomShow
                    // overwrites powers, counts, colours, textures and flags.
                    float shellPow1 = RandomBetween(20f, 60f);
                    float shellPow2 = RandomBetween(0.1f, 10f);
                    Color shellColor = new Color(1f, 1f, 1f, 1f);
                    float shellAngle = RandomBetween(0f, 180f);
                    float shellLaunchPow = RandomBetween(1000f, 3000f);
                    Color explosionColor1 = new Color(RandomBetween(0f, 255f), RandomBetween(0f, 255f), RandomBetween(0f, 255f));
                    Color explosionColor2 = new Color(RandomBetween(0f, 255f), RandomBetween(0f, 255f), RandomBetween(0f, 255f));
                    int explosionCount1 = 100;
                    int explosionCount2 = 100;
                    float explosionErratic1 = 0f;
                    float explosionErratic2 = 0f;
                    bool explosionFlicker1 = false;
                    bool explosionFlicker2 = false;
                    float explosionForce1 = RandomBetween(0.5f, 2f);
                    float explosionForce2 = RandomBetween(0.5f, 2f);
                    float explosionLife1 = RandomBetween(1f, 4f);
                    float explosionLife2 = RandomBetween(TimeBetweenBGSmokePuffs, 2f);
                    float explosionHeadingLow1 = 0f;
                    float explosionHeadingHigh1 = 359f;
                    float explosionHeadingLow2 = 0f;
                    float explosionHeadingHigh2 = 359f;
                    string flashTexture = "flare";
                    string trailTexture = "";
                    string explosionTexture1 = "";
                    string explosionTexture2 = "";

                    // RandomBetween(0, 2) cast to int is 0 or 1, so each of these checks is a coin
                    // flip.
                    if ((int)RandomBetween(0f, 2f) == 0)
                    {
                        trailTexture = "sparks";
                    }
                    else
                    {
                        trailTexture = "sparks";
                    }

                    if ((int)RandomBetween(0f, 2f) == 0)
                    {
                        explosionTexture1 = "sparks";
                    }
                    else
                    {
                        explosionTexture1 = "bwball";
                    }

                    if ((int)RandomBetween(0f, 2f) == 0)
                    {
                        explosionTexture2 = "sparks";
                    }
                    else
                    {
                        explosionTexture2 = "bwball";
                    }

                    // Hands all the starting values to the shell; the arguments follow the order
                    // of InitializeShell's parameter list.
                    shells[x] = new Shell();
                    shells[x].InitializeShell(shellBody, shellGeom, shellDead, shellDeadTime, nextShellTime, explosionColor1, explosionColor2, shellLaunchPow, shellAngle, explosionCount1, explosionCount2, explosionForce1, explosionForce2, explosionLife1, explosionLife2, shellPow1, shellPow2, shellColor, explosionFlicker1, explosionFlicker2, explosionErratic1, explosionErratic2, texturesize, false, false, explosionHeadingLow1, explosionHeadingHigh1, explosionHeadingLow2, explosionHeadingHigh2, false, false, flashTexture, trailTexture, explosionTexture1, explosionTexture2);
                    // Each wiggle starts at -1 moving up, with its own rate between 0.01 and 0.4
                    // per update.
                    wiggleDir[x] = 1;
                    wigglePos[x] = -1;

                    wiggleRate[x] = RandomBetween(TimeBetweenBGSmokePuffs, .4f);

            }

                // Content.Load caches assets by name, so this pass loads the backdrops at indices
                // 0 to 15 ahead of time and later switches reuse them. The last entry, Black, is
                // loaded below as bgBlack under the same asset name.
                for (int x = 0; x < this.lastBGImageIndex; x++)
                {
                    this.bg1 = Content.Load<Texture2D>(@"locations\" + bgImages[x]);
                }

                // After the warm-up loop, bg1 is set to the backdrop at currentBGImage.
                this.bg1 = Content.Load<Texture2D>(@"locations\" + bgImages[currentBGImage]);

                // A plain black image, stretched at partial alpha over the viewport to dim the
                // show under every overlay and menu.
                bgBlack = Content.Load<Texture2D>(@"locations\Black");

                titleHD = Content.Load<Texture2D>(@"Title");

                flare = Content.Load<Texture2D>(@"flare");
                // Centre origin, so the flare is drawn centred on the shell position at any scale.
                flareO = new Vector2(flare.Width / 2, flare.Height / 2);

                flare2 = Content.Load<Texture2D>(@"flare2");
                flare2O = new Vector2(flare2.Width / 2, flare2.Height / 2);

                flare3 = Content.Load<Texture2D>(@"flare3");
                flare3O = new Vector2(flare3.Width / 2, flare3.Height / 2);

                daltetec = Content.Load<Texture2D>(@"DALTETEC1");
                daltetecO = new Vector2(daltetec.Width / 2, daltetec.Height / 2);

                tube = Content.Load<Texture2D>(@"tube");
                tubeO = new Vector2(tube.Width / 2, tube.Height / 2);

                redBox = Content.Load<Texture2D>(@"redBox");
                redBoxO = new Vector2(redBox.Width / 2, redBox.Height / 2);

                arrow = Content.Load<Texture2D>(@"arrow1");
                // Bottom-centre origin, so the aim arrow rotates around its base at the launch
                // point.
                arrowO = new Vector2(arrow.Width / 2, arrow.Height);

                slider = Content.Load<Texture2D>(@"slider1");
                // Bottom-centre origins for the slider pieces and the ticker, so their draw y
                // marks their bottom edge.
                sliderO = new Vector2(slider.Width / 2, slider.Height);

                sliderBG = Content.Load<Texture2D>(@"sliderBGBlack");
                sliderBGO = new Vector2(sliderBG.Width / 2, sliderBG.Height);

                sliderTrial = Content.Load<Texture2D>(@"sliderTrial");
                sliderTrialO = new Vector2(sliderTrial.Width / 2 , sliderTrial.Height);

                ticker = Content.Load<Texture2D>(@"ticker");
                tickerO = new Vector2(ticker.Width / 2, ticker.Height);

                menuBG = Content.Load<Texture2D>(@"menuBG");
                // Centre origins for the full-screen panels and overlays.
                menuBGO = new Vector2(menuBG.Width / 2, menuBG.Height / 2);

                controls = Content.Load<Texture2D>(@"controls");
                controlsO = new Vector2(controls.Width / 2, controls.Height / 2);

                howto = Content.Load<Texture2D>(@"howto");
                howtoO = new Vector2(howto.Width / 2, howto.Height / 2);

                fullversion = Content.Load<Texture2D>(@"fullversion");
                fullversionO = new Vector2(fullversion.Width / 2, fullversion.Height / 2);

                menuBGBlack = Content.Load<Texture2D>(@"menuBGBlack");
                menuBGBlackO = new Vector2(menuBG.Width / 2, menuBG.Height / 2);

                bA = Content.Load<Texture2D>(@"buttons\xboxControllerButtonA");
                // The button icons use bottom-centre origins and are drawn at half scale in the
                // GUI row at y 680.
                bAO = new Vector2(bA.Width / 2, bA.Height);
                bB = Content.Load<Texture2D>(@"buttons\xboxControllerButtonB");
                bBO = new Vector2(bB.Width / 2, bB.Height);
                bX = Content.Load<Texture2D>(@"buttons\xboxControllerButtonX");
                bXO = new Vector2(bX.Width / 2, bX.Height);
                bY = Content.Load<Texture2D>(@"buttons\xboxControllerButtonY");
                bYO = new Vector2(bY.Width / 2, bY.Height);
                bRS = Content.Load<Texture2D>(@"buttons\xboxControllerButtonWhite");
                bRSO = new Vector2(bRS.Width / 2, bRS.Height);

                Mortar = soundBank.GetCue("Mortar");
        }

        /// <summary>
        /// Clears all bodies and geoms from the physics world on unload.
        /// </summary>
        protected override void UnloadContent()
        {
            PhysicsSimulator.Clear();
        }

        /// <summary>
        /// Adds one background smoke particle at pos, with pow multiplied by 15, so a shell with
        /// ShellPow1 80 passes 1200. Called once per burst.
        /// </summary>
        void UpdateBGSmoke(float dt, Vector2 pos, Color color, float pow)
        {
            // add the particles into the system
            bgSmoke.AddParticles(pos, color, pow * 15,
                1, 0, 1, 0, false, 0, 0, false, false, "smoke");
        }

        /// <summary>
        /// Per-shell smoke timer. dt is taken from this shell's countdown, and when the countdown
        /// drops below zero a puff is added at the shell body's position, but only while the shell
        /// is alive. The countdown is then reset to the shell's interval. Worked trace with dt
        /// 0.005 and interval 0.02: 0 becomes -0.005, a puff is added, and the countdown resets to
        /// 0.02; then 0.015, 0.01, 0.005 and 0 add nothing, and the next update, at -0.005, adds a
        /// puff.
        /// </summary>
        public void UpdateSmokeTrail(float dt, Color color, float pow, int i)
        {
            // up the time
            timeTillPuff[i] -= dt;

            // is it time to add a puff?
            if (timeTillPuff[i] < 0.0F)
            {
                Vector2 pos = Vector2.Zero;

                if (!shells[i].ShellDead)
                {
                    pos.X = shells[i].ShellBody.Position.X;
                    pos.Y = shells[i].ShellBody.Position.Y;

                    // add the particles into the system
                    smokeTrail.AddParticles(pos, new Color(color.R, color.G, color.B, (byte)150), pow,
                        1, 1, .2f, 0, false, 0, 359, false, false, shells[i].ShellTrailTexture);
                }

                // reset the time until the next puff
                timeTillPuff[i] = TimeBetweenSmokeTrailPuffs[i];
            }
        }


        /// <summary>
        /// Passes one burst's settings straight through to the explosion particle system.
        /// UpdateRandomShow calls it twice per exploding shell, once for each colour and power set.
        /// </summary>
        void UpdateExplosionTrail(float dt, Vector2 pos, Color color, float pow, int count, float force, float life,
            float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh,
            bool explosion1Trail, bool explosion2Trail, string texture)
        {
            // add the particles into the system
            explosionTrail.AddParticles(pos, color, pow,
                count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh,
                explosion1Trail, explosion2Trail, texture);
        }

        /// <summary>
        /// Like UpdateExplosionTrail, but sends to the flash system with both trail flags fixed to
        /// false.
        /// </summary>
        void UpdateFlashTrail(float dt, Vector2 pos, Color color, float pow, int count, float force, float life, 
            float erratic, bool flickers, float initialHeadingLow, float initialHeadingHigh, string texture)
        {
            // add the particles into the system
            flashTrail.AddParticles(pos, color, pow,
                count, force, life, erratic, flickers, initialHeadingLow, initialHeadingHigh,
                false, false, texture);
        }

        /// <summary>
        /// Shared generator behind RandomBetween, exposed for other code.
        /// </summary>
        public static System.Random Random { get { return random; } }
        /// <summary>
        /// Uniform in [min, max) because NextDouble is below 1. When min is greater than max it
        /// returns values in (max, min]. Example: RandomBetween(1, 5) with NextDouble 0.25 gives 1
        /// + 0.25 * 4 = 2.
        /// </summary>
        public static float RandomBetween(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }



        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // Read every update, so a purchase made during play takes the game out of the trial
            // without a restart.
            if (Guide.IsTrialMode)
            {
                isTrial = true;
            }
            else
            {
                isTrial = false;
            }

            // On the first update after leaving the trial, restores the full-version defaults:
            // crowd at 50%, rumble on, and both menu cursors back on item 1.
            if (!isTrial&&lastIsTrial)
            {
                isCrowdOn = true;
                crowdVolume = 50f;
                lastCrowdInt = 50;
                isFirstCrowdVolumeChange = true;
                catCrowd.SetVolume(.5f);

                menuRumbleFloat = 1f;
                isFirstRumbleChange = true;
                isRumbleOn = true;
                rumbleAmountLeft = 0f;
                rumbleAmountRight = 0f;

                menuSelection = 1;
                menuSelectionFloat = 1f;
                isFirstChange = true;

                startMenuSelection = 1;
                startMenuSelectionFloat = 1f;
                isFirstStartMenuChange = true;
            }

            // On entering the trial, crowd sound and rumble are switched off because their
            // settings are locked there. lastIsTrial starts false, so a trial game takes this path
            // on its very first update.
            if (isTrial && !lastIsTrial)
            {
                isCrowdOn = false;
                crowdVolume = 0f;
                lastCrowdInt = 0;
                isFirstCrowdVolumeChange = true;

                menuRumbleFloat = 0f;
                isFirstRumbleChange = true;
                isRumbleOn = false;
                rumbleAmountLeft = 0f;
                rumbleAmountRight = 0f;
            }

            // Reads only the controlling pad. The splash and press-start handlers poll all four
            // pads themselves and may overwrite gps with another pad's state.
            gps = GamePad.GetState(playerIndex);

            // Allows the game to exit
            if (Keyboard.GetState().IsKeyDown(Keys.Escape))
            {
                // Stops vibration before exiting so the pad does not keep rumbling.
                GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                this.Exit();
            }

            // Exactly one of the two modes runs each update; the splash can switch the mode to
            // randomShow partway through this update, so the show then starts on the next one.
            if (gameMode == "splashDALTETEC")
            {
                HandleSplashScreen(gameTime);
            }

            if (gameMode == "randomShow")
            {
                UpdateRandomShow(gameTime);
            }

            // Pumps gamer services every update; the Guide, sign-in and marketplace calls below
            // rely on it.
            GamerServicesDispatcher.Update();

            if (!isPaused)
            {
                // Skipping base.Update while paused stops every particle component, so smoke and
                // sparks hang in place behind the pause menu.
                base.Update(gameTime);
            }

            audioEngine.Update();

            // Saved after all input handling, so the next update's press checks compare against
            // this update's final state.
            lastGPS = gps;

            // Stored so the license-change checks at the top fire only on the update where the
            // trial state flips.
            lastIsTrial = isTrial;

        }
        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            // Background flash: the clear colour's grey level is rumbleAmountLeft/8 times the
            // flash percentage. With rumble 4 and the default 25% that is 0.5 * 0.25 = 0.125, a
            // dark grey that fades as rumble decays.
            if (isBackFlash)
            {
                GraphicsDevice.Clear(new Color((rumbleAmountLeft / 8) * (backFlashFloat / 100), (rumbleAmountLeft / 8) * (backFlashFloat / 100), (rumbleAmountLeft / 8) * (backFlashFloat / 100), 1f));
            }
            else
            {
                GraphicsDevice.Clear(Color.Black);
            }

            // Draw picks the mode's own drawing the same way Update does, using gameMode.
            if (gameMode == "splashDALTETEC")
            {
                DrawSplashScreen();
            }

            if (gameMode == "randomShow")
            {
                DrawRandomShow(gameTime);
            }

            // The particle components draw here, after the backdrop and shell flares and before
            // every overlay, so menus appear over the particles.
            base.Draw(gameTime);

            // The Press Start pulse moves once per Draw call, so its speed follows the frame rate
            // rather than the update rate.
            if (isStartScreen & !isStartMenu)
            {
                pressStartLevel += pressStartDir * pressStartChange;

                // Turns the pulse at 355 on the way up and at -200 on the way down; the first
                // downward turn ends the title's display.
                if (pressStartDir == 1 && pressStartLevel > 355)
                {
                    pressStartDir = -1;
                }
                else if (pressStartDir == -1 && pressStartLevel < -200)
                {
                    pressStartDir = 1;
                    isFirstFadeOut = false;
                }

                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                // The title is drawn only during the first fade-out after entering this screen, so
                // it vanishes once the pulse first bottoms out.
                if (isFirstFadeOut)
                {
                    spriteBatch.Draw(titleHD, new Vector2(graphics.PreferredBackBufferWidth / 2 - titleHD.Width / 2, 50f), new Color(255, 255, 255, pressStartLevel / 255f));
                }

                // Centred horizontally by measuring the string; its alpha follows the same pulse
                // as the title.
                spriteBatch.DrawString(font4, "Press Start...", new Vector2(graphics.PreferredBackBufferWidth / 2 - font4.MeasureString("Press Start...").X / 2, 650),
                    new Color(255, 255, 255, pressStartLevel / 255f));

                spriteBatch.End();
            }

            // The controls picture over the pause menu, on a dimmed screen and an 840x500 dark
            // panel centred in the viewport.
            if (isPaused && gameMode == "randomShow" && showControls && !isStartScreen && !isStartMenu)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));
                spriteBatch.Draw(menuBGBlack, new Rectangle(GraphicsDevice.Viewport.Width / 2 - 840 / 2, GraphicsDevice.Viewport.Height / 2 - 500 / 2, 840, 500), new Color(255, 255, 255, 150));
                spriteBatch.Draw(controls, new Vector2(GraphicsDevice.Viewport.Width / 2 - 800 / 2, GraphicsDevice.Viewport.Height / 2 - 500 / 2), null, new Color(255, 255, 255, 255));

                spriteBatch.End();
            }

            // The same controls picture, opened from the main menu.
            if (showControls && isStartMenu)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));
                spriteBatch.Draw(menuBGBlack, new Rectangle(GraphicsDevice.Viewport.Width / 2 - 840 / 2, GraphicsDevice.Viewport.Height / 2 - 500 / 2, 840, 500), new Color(255, 255, 255, 150));
                spriteBatch.Draw(controls, new Vector2(GraphicsDevice.Viewport.Width / 2 - 800 / 2, GraphicsDevice.Viewport.Height / 2 - 500 / 2), null, new Color(255, 255, 255, 255));

                spriteBatch.End();
            }

            // The how-to picture, on a taller 920x660 panel; it opens from either the pause menu
            // or the main menu.
            if (showHowTo)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));
                spriteBatch.Draw(menuBGBlack, new Rectangle(GraphicsDevice.Viewport.Width / 2 - 920 / 2, GraphicsDevice.Viewport.Height / 2 - 325, 920, 660), new Color(255, 255, 255, 150));
                spriteBatch.Draw(howto, new Vector2(GraphicsDevice.Viewport.Width / 2 - 900 / 2, GraphicsDevice.Viewport.Height / 2 - 325), null, new Color(255, 255, 255, 255));

                spriteBatch.End();
            }

            // The full-version picture, opened only from the trial main menu.
            if (showFullVersion)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));
                spriteBatch.Draw(menuBGBlack, new Rectangle(GraphicsDevice.Viewport.Width / 2 - 920 / 2, GraphicsDevice.Viewport.Height / 2 - 330, 920, 650), new Color(255, 255, 255, 150));
                spriteBatch.Draw(fullversion, new Vector2(GraphicsDevice.Viewport.Width / 2 - 800 / 2, GraphicsDevice.Viewport.Height / 2 - 330), null, new Color(255, 255, 255, 255));

                spriteBatch.End();
            }

            // Pause menu body, drawn only when no overlay is open. Each row draws its label at x
            // 430, in font4 white, or in font2 yellow when selected. The selected row also writes
            // a help line centred at y 575, which is replaced by a red notice for settings locked
            // in the trial. Values are drawn at x 780.
            if (isPaused && gameMode == "randomShow" && !showHowTo && !showControls && !isStartScreen && !isStartMenu)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                Color colorLabel = new Color(0, 0, 255, 255);
                Color colorWarning = new Color(255, 0, 0, 255);

                spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));
                spriteBatch.Draw(menuBGBlack, new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), null, new Color(255, 255, 255, 150)
                    , 0f, menuBGBlackO, 1f, SpriteEffects.None, 1f);

                spriteBatch.DrawString(font3, "PAUSED", new Vector2(1280 / 2 - font3.MeasureString("PAUSED").X / 2, 70), new Color(255, 255, 255, 255));

                if (menuSelection != 1)
                {
                    spriteBatch.DrawString(font4, "Controller Vibration", new Vector2(430, 1 * menuSpacing + menuTop - font4.MeasureString("Controller Vibration").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Controller Vibration", new Vector2(430, 1 * menuSpacing + menuTop - font2.MeasureString("Controller Vibration").Y / 2), new Color(255, 255, 0, 255));

                    if (isTrial)
                    {
                        spriteBatch.DrawString(font2, "AVAILABLE IN THE FULL VERSION!", new Vector2(

                        1280 / 2 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").X / 2, 575 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").Y / 2), colorWarning);

                    }
                    else
                    {
                        spriteBatch.DrawString(font2, "Turns rumble feature on or off", new Vector2(

                        1280 / 2 - font2.MeasureString("Turns rumble feature on or off").X / 2, 575 - font2.MeasureString("Turns rumble feature on or off").Y / 2), colorLabel);

                    }
                }

                if (isRumbleOn)
                {
                    spriteBatch.DrawString(font4, "On", new Vector2(780, 1 * menuSpacing + menuTop - font4.MeasureString("On").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 1 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 2)
                {
                    spriteBatch.DrawString(font4, "Fireworks Volume", new Vector2(430, 2 * menuSpacing + menuTop - font4.MeasureString("Fireworks Volume").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Fireworks Volume", new Vector2(430, 2 * menuSpacing + menuTop - font2.MeasureString("Fireworks Volume").Y / 2), new Color(255, 255, 0, 255));
                    spriteBatch.DrawString(font2, "Adjusts the volume of the fireworks", new Vector2(

                        1280 / 2 - font2.MeasureString("Adjusts the volume of the fireworks").X / 2, 575 - font2.MeasureString("Adjusts the volume of the fireworks").Y / 2), colorLabel);
                }

                // The value is cast to int, so anything below 1, such as 0.9, shows Off.
                if ((int)fireworksVolume > 0)
                {
                    spriteBatch.DrawString(font4, ((int)fireworksVolume).ToString() + "%", new Vector2(780, 2 * menuSpacing + menuTop - font4.MeasureString(((int)fireworksVolume).ToString() + "%").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 2 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 3)
                {
                    spriteBatch.DrawString(font4, "Crowd Volume", new Vector2(430, 3 * menuSpacing + menuTop - font4.MeasureString("Crowd Volume").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Crowd Volume", new Vector2(430, 3 * menuSpacing + menuTop - font2.MeasureString("Crowd Volume").Y / 2), new Color(255, 255, 0, 255));
                    if (isTrial)
                    {
                        spriteBatch.DrawString(font2, "AVAILABLE IN THE FULL VERSION!", new Vector2(

                        1280 / 2 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").X / 2, 575 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").Y / 2), colorWarning);
                    }
                    else
                    {
                        spriteBatch.DrawString(font2, "Adjusts how loud the crowd is", new Vector2(

                        1280 / 2 - font2.MeasureString("Adjusts how loud the crowd is").X / 2, 575 - font2.MeasureString("Adjusts how loud the crowd is").Y / 2), colorLabel);

                    }
                }

                if ((int)crowdVolume > 0)
                {
                    spriteBatch.DrawString(font4, ((int)crowdVolume).ToString() + "%", new Vector2(780, 3 * menuSpacing + menuTop - font4.MeasureString(((int)crowdVolume).ToString() + "%").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 3 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 4)
                {
                    spriteBatch.DrawString(font4, "Background Flashing", new Vector2(430, 4 * menuSpacing + menuTop - font4.MeasureString("Background Flashing").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Background Flashing", new Vector2(430, 4 * menuSpacing + menuTop - font2.MeasureString("Background Flashing").Y / 2), new Color(255, 255, 0, 255));
                    spriteBatch.DrawString(font2, "Set how much BG flashes during explosion", new Vector2(

                    1280 / 2 - font2.MeasureString("Set how much BG flashes during explosion").X / 2, 575 - font2.MeasureString("Set how much BG flashes during explosion").Y / 2), colorLabel);
                }

                if ((int)backFlashFloat > 0)
                {
                    spriteBatch.DrawString(font4, ((int)backFlashFloat).ToString() + "%", new Vector2(780, 4 * menuSpacing + menuTop - font4.MeasureString(((int)backFlashFloat).ToString() + "%").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 4 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 5)
                {
                    spriteBatch.DrawString(font4, "Randomize Frequency", new Vector2(430, 5 * menuSpacing + menuTop - font4.MeasureString("Randomize Frequency").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Randomize Frequency", new Vector2(430, 5 * menuSpacing + menuTop - font2.MeasureString("Randomize Frequency").Y / 2), new Color(255, 255, 0, 255));
                    if (isTrial)
                    {
                        spriteBatch.DrawString(font2, "AVAILABLE IN THE FULL VERSION!", new Vector2(

                        1280 / 2 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").X / 2, 575 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").Y / 2), colorWarning);
                    }
                    else
                    {
                        spriteBatch.DrawString(font2, "Moves the launch slider automatically", new Vector2(

                        1280 / 2 - font2.MeasureString("Moves the launch slider automatically").X / 2, 575 - font2.MeasureString("Moves the launch slider automatically").Y / 2), colorLabel);
                    }
                }

                // The whole part of the frequency setting picks the label: 0 Off, 1 Low, 2 Medium,
                // 3 High.
                if ((int)menuFrequencyFloat == 0)
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 5 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }

                if ((int)menuFrequencyFloat == 1)
                {
                    spriteBatch.DrawString(font4, "Low", new Vector2(780, 5 * menuSpacing + menuTop - font4.MeasureString("Low").Y / 2), new Color(255, 255, 255, 255));
                }

                if ((int)menuFrequencyFloat == 2)
                {
                    spriteBatch.DrawString(font4, "Medium", new Vector2(780, 5 * menuSpacing + menuTop - font4.MeasureString("Medium").Y / 2), new Color(255, 255, 255, 255));
                }

                if ((int)menuFrequencyFloat == 3)
                {
                    spriteBatch.DrawString(font4, "High", new Vector2(780, 5 * menuSpacing + menuTop - font4.MeasureString("High").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 6)
                {
                    spriteBatch.DrawString(font4, "Randomize Backgrounds", new Vector2(430, 6 * menuSpacing + menuTop - font4.MeasureString("Randomize Backgrounds").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Randomize Backgrounds", new Vector2(430, 6 * menuSpacing + menuTop - font2.MeasureString("Randomize Backgrounds").Y / 2), new Color(255, 255, 0, 255));
                    if (isTrial)
                    {
                        spriteBatch.DrawString(font2, "AVAILABLE IN THE FULL VERSION!", new Vector2(

                        1280 / 2 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").X / 2, 575 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").Y / 2), colorWarning);
                    }
                    else
                    {
                        spriteBatch.DrawString(font2, "Makes the BG change every X seconds", new Vector2(

                        1280 / 2 - font2.MeasureString("Makes the BG change every X seconds").X / 2, 575 - font2.MeasureString("Makes the BG change every X seconds").Y / 2), colorLabel);
                    }
                }

                // Interval 0 shows Off; otherwise the whole number of seconds between random
                // backdrop changes is shown.
                if ((int)menuBackgroundFloat == 0)
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 6 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font4, (int)menuBackgroundFloat + " sec", new Vector2(780, 6 * menuSpacing + menuTop - font4.MeasureString((int)menuBackgroundFloat + " sec").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 7)
                {
                    spriteBatch.DrawString(font4, "Graphical User Interface", new Vector2(430, 7 * menuSpacing + menuTop - font4.MeasureString("Graphical User Interface").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Graphical User Interface", new Vector2(430, 7 * menuSpacing + menuTop - font2.MeasureString("Graphical User Interface").Y / 2), new Color(255, 255, 0, 255));
                    if (isTrial)
                    {
                        spriteBatch.DrawString(font2, "AVAILABLE IN THE FULL VERSION!", new Vector2(

                        1280 / 2 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").X / 2, 575 - font2.MeasureString("AVAILABLE IN THE FULL VERSION!").Y / 2), colorWarning);
                    }
                    else
                    {
                        spriteBatch.DrawString(font2, "Turns on-screen controls on or off", new Vector2(

                        1280 / 2 - font2.MeasureString("Turns on-screen controls on or off").X / 2, 575 - font2.MeasureString("Turns on-screen controls on or off").Y / 2), colorLabel);
                    }
                }

                if (isGUIOn)
                {
                    spriteBatch.DrawString(font4, "On", new Vector2(780, 7 * menuSpacing + menuTop - font4.MeasureString("On").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font4, "Off", new Vector2(780, 7 * menuSpacing + menuTop - font4.MeasureString("Off").Y / 2), new Color(255, 255, 255, 255));
                }

                if (menuSelection != 8)
                {
                    spriteBatch.DrawString(font4, "View Controls", new Vector2(430, 8 * menuSpacing + menuTop - font4.MeasureString("View Controls").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "View Controls", new Vector2(430, 8 * menuSpacing + menuTop - font2.MeasureString("View Controls").Y / 2), new Color(255, 255, 0, 255));
                    spriteBatch.DrawString(font2, "View the controller configuration", new Vector2(

                    1280 / 2 - font2.MeasureString("View the controller configuration").X / 2, 575 - font2.MeasureString("View the controller configuration").Y / 2), colorLabel);
                }

                if (menuSelection != 9)
                {
                    spriteBatch.DrawString(font4, "How To Play", new Vector2(430, 9 * menuSpacing + menuTop - font4.MeasureString("How To Play").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "How To Play", new Vector2(430, 9 * menuSpacing + menuTop - font2.MeasureString("How To Play").Y / 2), new Color(255, 255, 0, 255));
                    spriteBatch.DrawString(font2, "Some tips to get you started", new Vector2(

                    1280 / 2 - font2.MeasureString("Some tips to get you started").X / 2, 575 - font2.MeasureString("Some tips to get you started").Y / 2), colorLabel);
                }

                if (menuSelection != 10)
                {
                    spriteBatch.DrawString(font4, "Resume Game", new Vector2(430, 10 * menuSpacing + menuTop - font4.MeasureString("Resume Game").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Resume Game", new Vector2(430, 10 * menuSpacing + menuTop - font2.MeasureString("Resume Game").Y / 2), new Color(255, 255, 0, 255));
                    spriteBatch.DrawString(font2, "Back to the show!", new Vector2(

                    1280 / 2 - font2.MeasureString("Back to the show!").X / 2, 575 - font2.MeasureString("Back to the show!").Y / 2), colorLabel);
                }

                if (menuSelection != 11)
                {
                    spriteBatch.DrawString(font4, "End The Show", new Vector2(430, 11 * menuSpacing + menuTop - font4.MeasureString("End The Show").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "End The Show", new Vector2(430, 11 * menuSpacing + menuTop - font2.MeasureString("End The Show").Y / 2), new Color(255, 255, 0, 255));
                    spriteBatch.DrawString(font2, "Exits to the main menu", new Vector2(

                        1280 / 2 - font2.MeasureString("Exits to the main menu").X / 2, 575 - font2.MeasureString("Exits to the main menu").Y / 2), colorLabel);
                }

                // In the trial a buy prompt is added, with the X button icon drawn at half scale
                // over the gap left in the text.
                if (Guide.IsTrialMode)
                {
                    spriteBatch.DrawString(font4, "PRESS     TO BUY THE FULL VERSION!", new Vector2(

                        1280 / 2 - font4.MeasureString("PRESS     TO BUY THE FULL VERSION!").X / 2, 630 - font4.MeasureString("BUY FULL VERSION!").Y / 2), new Color(255, 255, 255, 255));

                    spriteBatch.Draw(bX, new Vector2(
                        495, 645), null, new Color(255, 255, 255, 180)
                        , 0f, bXO, .5f, SpriteEffects.None, 0f);
                }

                spriteBatch.End();
            }

            // Trial main menu: six rows, shown only while no overlay (controls, how-to or full
            // version) is open.
            if (isTrial&&!isStartScreen & isStartMenu & !showControls & !showHowTo & !showFullVersion)
            {
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));

            // A 420x450 dark panel placed around the rows.
            spriteBatch.Draw(menuBGBlack, new Rectangle(GraphicsDevice.Viewport.Width / 2 - 420 / 2, GraphicsDevice.Viewport.Height / 2 - 200, 420, 450), new Color(255, 255, 255, 150));
            
            spriteBatch.DrawString(font3, "MAIN MENU", new Vector2(1280 / 2 - font3.MeasureString("MAIN MENU").X / 2, startMenuTop - 60), new Color(255, 255, 255, 255));

            if (startMenuSelection != 1)
                {
                    spriteBatch.DrawString(font4, "Start The Show", new Vector2(1280 / 2 - font4.MeasureString("Start The Show").X / 2, 1 * startMenuSpacing + startMenuTop - font4.MeasureString("Start The Show").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Start The Show", new Vector2(1280 / 2 - font2.MeasureString("Start The Show").X / 2, 1 * startMenuSpacing + startMenuTop - font2.MeasureString("Start The Show").Y / 2), new Color(255, 255, 0, 255));
                }

            if (startMenuSelection != 2)
                {
                    spriteBatch.DrawString(font4, "View Controls", new Vector2(1280 / 2 - font4.MeasureString("View Controls").X / 2, 2 * startMenuSpacing + startMenuTop - font4.MeasureString("View Controls").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "View Controls", new Vector2(1280 / 2 - font2.MeasureString("View Controls").X / 2, 2 * startMenuSpacing + startMenuTop - font2.MeasureString("View Controls").Y / 2), new Color(255, 255, 0, 255));
                }

            if (startMenuSelection != 3)
                {
                    spriteBatch.DrawString(font4, "How To Play", new Vector2(1280 / 2 - font4.MeasureString("How To Play").X / 2, 3 * startMenuSpacing + startMenuTop - font4.MeasureString("How To Play").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "How To Play", new Vector2(1280 / 2 - font2.MeasureString("How To Play").X / 2, 3 * startMenuSpacing + startMenuTop - font2.MeasureString("How To Play").Y / 2), new Color(255, 255, 0, 255));
                }

            if (startMenuSelection != 4)
                {
                    spriteBatch.DrawString(font4, "Full Version Features", new Vector2(1280 / 2 - font4.MeasureString("Full Version Features").X / 2, 4 * startMenuSpacing + startMenuTop - font4.MeasureString("Full Version Features").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Full Version Features", new Vector2(1280 / 2 - font2.MeasureString("Full Version Features").X / 2, 4 * startMenuSpacing + startMenuTop - font2.MeasureString("Full Version Features").Y / 2), new Color(255, 255, 0, 255));
                }

            if (startMenuSelection != 5)
                {
                    spriteBatch.DrawString(font4, "Buy Now!", new Vector2(1280 / 2 - font4.MeasureString("Buy Now!").X / 2, 5 * startMenuSpacing + startMenuTop - font4.MeasureString("Buy Now!").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Buy Now!", new Vector2(1280 / 2 - font2.MeasureString("Buy Now!").X / 2, 5 * startMenuSpacing + startMenuTop - font2.MeasureString("Buy Now!").Y / 2), new Color(255, 255, 0, 255));
                }

            if (startMenuSelection != 6)
                {
                    spriteBatch.DrawString(font4, "Exit Game", new Vector2(1280 / 2 - font4.MeasureString("Exit Game").X / 2, 6 * startMenuSpacing + startMenuTop - font4.MeasureString("Exit Game").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Exit Game", new Vector2(1280 / 2 - font2.MeasureString("Exit Game").X / 2, 6 * startMenuSpacing + startMenuTop - font2.MeasureString("Exit Game").Y / 2), new Color(255, 255, 0, 255));
                }

            spriteBatch.Draw(titleHD, new Vector2(graphics.PreferredBackBufferWidth / 2 - titleHD.Width / 2, 50f), new Color(255, 255, 255, 255));

            spriteBatch.End();
            }

            // Full-version main menu: four rows (Start, Controls, How To Play, Exit), each moved
            // 10 pixels lower, with a half-scale dark panel behind them.
            if (!isTrial && !isStartScreen & isStartMenu & !showControls & !showHowTo)
            {
                spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

                spriteBatch.Draw(bgBlack, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color(255, 255, 255, 150));
                spriteBatch.Draw(menuBGBlack, new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), null, new Color(255, 255, 255, 150)
                    , 0f, menuBGBlackO, .5f, SpriteEffects.None, 1f);

                spriteBatch.DrawString(font3, "MAIN MENU", new Vector2(1280 / 2 - font3.MeasureString("MAIN MENU").X / 2, startMenuTop - 20), new Color(255, 255, 255, 255));

                if (startMenuSelection != 1)
                {
                    spriteBatch.DrawString(font4, "Start The Show", new Vector2(1280 / 2 - font4.MeasureString("Start The Show").X / 2, 1 * startMenuSpacing + startMenuTop + 10 - font4.MeasureString("Start The Show").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Start The Show", new Vector2(1280 / 2 - font2.MeasureString("Start The Show").X / 2, 1 * startMenuSpacing + startMenuTop + 10 - font2.MeasureString("Start The Show").Y / 2), new Color(255, 255, 0, 255));
                }

                if (startMenuSelection != 2)
                {
                    spriteBatch.DrawString(font4, "View Controls", new Vector2(1280 / 2 - font4.MeasureString("View Controls").X / 2, 2 * startMenuSpacing + startMenuTop + 10 - font4.MeasureString("View Controls").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "View Controls", new Vector2(1280 / 2 - font2.MeasureString("View Controls").X / 2, 2 * startMenuSpacing + startMenuTop + 10 - font2.MeasureString("View Controls").Y / 2), new Color(255, 255, 0, 255));
                }

                if (startMenuSelection != 3)
                {
                    spriteBatch.DrawString(font4, "How To Play", new Vector2(1280 / 2 - font4.MeasureString("How To Play").X / 2, 3 * startMenuSpacing + startMenuTop + 10 - font4.MeasureString("How To Play").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "How To Play", new Vector2(1280 / 2 - font2.MeasureString("How To Play").X / 2, 3 * startMenuSpacing + startMenuTop + 10 - font2.MeasureString("How To Play").Y / 2), new Color(255, 255, 0, 255));
                }

                if (startMenuSelection != 4)
                {
                    spriteBatch.DrawString(font4, "Exit Game", new Vector2(1280 / 2 - font4.MeasureString("Exit Game").X / 2, 4 * startMenuSpacing + startMenuTop + 10 - font4.MeasureString("Exit Game").Y / 2), new Color(255, 255, 255, 255));
                }
                else
                {
                    spriteBatch.DrawString(font2, "Exit Game", new Vector2(1280 / 2 - font2.MeasureString("Exit Game").X / 2, 4 * startMenuSpacing + startMenuTop + 10 - font2.MeasureString("Exit Game").Y / 2), new Color(255, 255, 0, 255));
                }

                spriteBatch.Draw(titleHD, new Vector2(graphics.PreferredBackBufferWidth / 2 - titleHD.Width / 2, 50f), new Color(255, 255, 255, 255));

                spriteBatch.End();
            }

        }
        /// <summary>
        /// Completion callback for the error message box; it only ends the async call and takes no
        /// action on the button chosen.
        /// </summary>
        void confirmError(IAsyncResult result)
        {
            Guide.EndShowMessageBox(result);
        }

        /// <summary>
        /// Runs the splash: it stores the start time and plays the intro cue on the first call,
        /// fades the logo in and out, and hands over to the show's press-start screen after nine
        /// seconds or on a fresh Start or A press from any pad.
        /// </summary>
        protected void HandleSplashScreen(GameTime gameTime)
        {
            // The pad loop below uses counter as its lgps index, so it starts again from pad One
            // on every call.
            counter = 0;
            // TimeSpan.Zero marks the splash as not yet started, so the start time and intro cue
            // are set only on the first call.
            if (splashStartTime == TimeSpan.Zero)
            {
                splashStartTime = gameTime.TotalRealTime;
                soundBank.PlayCue("DALTETECIntro");
            }

            // After nine seconds the show's press-start screen begins. The sound bank is rebuilt,
            // so the categories and cached cues are fetched again from the new bank; the crowd is
            // set to 50%, the fireworks count to 6, and the GUI is turned off.
            if (gameTime.TotalRealTime.Subtract(splashStartTime).TotalMilliseconds > 9000)
            {
                gameMode = "randomShow";

                soundBank.Dispose();
                soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");

                catCrowd = audioEngine.GetCategory("Crowd");
                catFireworks = audioEngine.GetCategory("Fireworks");
                catMenu = audioEngine.GetCategory("Menu");

                cueCrowdMenu = soundBank.GetCue("crowdMenu");
                cueMortarMenu = soundBank.GetCue("MortarMenu");

                isStartScreen = true;
                isGUIOn = false;

                isCrowdOn = true;
                crowdVolume = 50f;
                catCrowd.SetVolume(.5f);

                fireworksAdjustment = 6f;
                numberOfFireworks = 6;
                // Copying gps here means a button already held does not count as a fresh press
                // once the show starts.
                lastGPS = gps;

                soundBank.PlayCue("crowdHappy5");
            }

            // Any pad's newly pressed Start or A skips the splash and makes that pad the
            // controlling one, with the same setup as the timed switch.
            for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
            {
                gps = GamePad.GetState(p);
                if (gps.IsButtonDown(Buttons.Start) && lgps[counter].IsButtonUp(Buttons.Start) ||
                    gps.IsButtonDown(Buttons.A) && lgps[counter].IsButtonUp(Buttons.A))
                {
                    playerIndex = p;
                    gameMode = "randomShow";

                    soundBank.Dispose();
                    soundBank = new SoundBank(audioEngine, @"Content\Sound Bank.xsb");

                    catCrowd = audioEngine.GetCategory("Crowd");
                    catFireworks = audioEngine.GetCategory("Fireworks");
                    catMenu = audioEngine.GetCategory("Menu");

                    cueCrowdMenu = soundBank.GetCue("crowdMenu");
                    cueMortarMenu = soundBank.GetCue("MortarMenu");

                    isStartScreen = true;
                    isGUIOn = false;

                    isCrowdOn = true;
                    crowdVolume = 50f;
                    catCrowd.SetVolume(.5f);

                    fireworksAdjustment = 6f;
                    numberOfFireworks = 6;
                    lastGPS = gps;

                    soundBank.PlayCue("crowdHappy5");

                    // Recording the pad's state before breaking stops the same press from also
                    // counting as fresh on the press-start screen, which compares against lgps.
                    lgps[counter] = gps;
                    break;
                }
                // Pads that did not press still get their state stored, so each pad's next
                // comparison uses this update's state.
                lgps[counter] = gps;
                counter++;
            }
            TimeSpan renderTime = TimeSpan.Zero;

            // Fade-in: the grey level is elapsed ms / 4000, so it reaches 0.5 at 2000 ms. Color
            // clamps values past 1, so the logo stays at full brightness from 4000 to 8000 ms.
            if (gameTime.TotalRealTime.Subtract(splashStartTime).TotalMilliseconds < 8000)
            {
                renderTime = gameTime.TotalRealTime.Subtract(splashStartTime);
                splashColor = new Color(
                    (float)(renderTime.TotalMilliseconds / 4000),
                     (float)(renderTime.TotalMilliseconds / 4000),
                      (float)(renderTime.TotalMilliseconds / 4000),
                     255);
            }

            // Fade-out over the last second: 1 - (ms - 8000) / 1000, so 8500 ms gives 0.5 and 9000
            // ms gives 0, the moment the show takes over.
            if (gameTime.TotalRealTime.Subtract(splashStartTime).TotalMilliseconds >= 8000)
            {
                renderTime = gameTime.TotalRealTime.Subtract(splashStartTime);
                splashColor = new Color(
                    (float)(1 - ((gameTime.TotalRealTime.Subtract(splashStartTime).TotalMilliseconds - 8000) / 1000)),
                     (float)(1 - ((gameTime.TotalRealTime.Subtract(splashStartTime).TotalMilliseconds - 8000) / 1000)),
                      (float)(1 - ((gameTime.TotalRealTime.Subtract(splashStartTime).TotalMilliseconds - 8000) / 1000)),
                     255);
            }
            // Every shell's wait grows by each splash update's elapsed time, so automatic launches
            // are held back and do not all fire the moment the show starts.
            for (int x = 0; x <= 49; x++)
            {
                shells[x].NextShellTime += gameTime.ElapsedGameTime;
            }
        }

        /// <summary>
        /// Draws the splash logo centred on the title-safe area at 1.5x scale. Additive blending
        /// with splashColor as the tint makes the grey level act as brightness.
        /// </summary>
        protected void DrawSplashScreen()
        {
            spriteBatch.Begin(SpriteBlendMode.Additive);
            spriteBatch.Draw(daltetec, new Vector2(
                GraphicsDevice.Viewport.TitleSafeArea.Center.X, GraphicsDevice.Viewport.TitleSafeArea.Center.Y), null, splashColor,
              0, daltetecO, 1.5f,
              SpriteEffects.None, 0);

            spriteBatch.End();
        }

        /// <summary>
        /// Advances the show for one update: the random backdrop and frequency features, every
        /// shell's smoke, burst and relaunch, manual and colour input, rumble and GUI fades, and
        /// the physics step. It then handles the start screen, the main menu and pause menu input,
        /// which also run while paused. The shared flags decide which of these input blocks apply.
        /// </summary>
        protected void UpdateRandomShow(GameTime gameTime)
        {
            if (backColor > 0)
            {
                backColor -= 0.05f;
            }

            // Shows the count of live raised-stick user shells in the window title.
            this.Window.Title = numUserShells.ToString();

            if (isPaused)
            {
                // While paused, each shell's wait keeps growing by the elapsed time, so automatic
                // launches do not all fire at once when play resumes.
                for (int x = 0; x <= 49; x++)
                {
                    shells[x].NextShellTime += gameTime.ElapsedGameTime;
                }
            }

            // During the show itself, losing window focus or disconnecting the controlling pad
            // pauses the game; the start screen and main menu are exempt.
            if (!isStartScreen && !isStartMenu)
            {
                if (!this.IsActive || !gps.IsConnected)
                {
                    isPaused = true;
                }
            }

            if (!isPaused)
            {

                // The random backdrop feature is on when the interval's whole part is above 0; it
                // counts down in real seconds.
                if ((int)menuBackgroundFloat > 0)
                {

                    TimeTillBGChange -= (float)gameTime.ElapsedGameTime.TotalSeconds;

                    if (TimeTillBGChange < 0)
                    {
                        int bgImage = currentBGImage;
                        // Rolls until the index differs from the current one, so a change always
                        // shows a new backdrop. For example, from index 2 a roll of 2 simply rolls
                        // again. The full version draws from all 17 backdrops and the trial from
                        // indices 0 to 4.
                        do
                        {
                            int bgIm = 0;
                            if (!isTrial)
                            {
                                bgIm = random.Next(0, 17);
                            }
                            if (isTrial)
                            {
                                bgIm = random.Next(0, 5);
                            }
                            currentBGImage = bgIm;
                            this.bg1 = Content.Load<Texture2D>(@"locations\" + bgImages[currentBGImage]);
                            bgLabelFade = 255;
                            TimeTillBGChange = menuBackgroundFloat;
                        } while (currentBGImage == bgImage);
                    }
                }

                float fireworksSlide = 0f;
                // rSlide counts to 16 and resets, so at the 5 ms step the random frequency nudge
                // happens every 80 ms.
                rSlide++;

                if (rSlide > 15)
                {
                    rSlide = 0;
                    if ((int)menuFrequencyFloat == 1)
                    {
                        // Low setting: the step lies between a random low bound (-0.5 to -0.2) and
                        // a random high bound (0.2 to 0.5), so one nudge moves the level by at
                        // most 0.5. The level is then clamped to 0–50 and its whole part becomes
                        // the launch count.
                        fireworksSlide = RandomBetween(RandomBetween(-.5f, -.2f), RandomBetween(.2f,.5f));
                        fireworksAdjustment += fireworksSlide;

                        if (fireworksAdjustment > 50f)
                        {
                            fireworksAdjustment = 50f;
                        }

                        if (fireworksAdjustment < 0f)
                        {
                            fireworksAdjustment = 0f;
                        }
                        numberOfFireworks = (int)fireworksAdjustment;
                    }
                    if ((int)menuFrequencyFloat == 2)
                    {
                        // Medium setting: same pattern with bounds of -1.1 to -0.5 and 0.5 to 1.1.
                        fireworksSlide = RandomBetween(RandomBetween(-1.1f, -.5f), RandomBetween(.5f, 1.1f));

                        fireworksAdjustment += fireworksSlide;

                        if (fireworksAdjustment > 50f)
                        {
                            fireworksAdjustment = 50f;
                        }

                        if (fireworksAdjustment < 0f)
                        {
                            fireworksAdjustment = 0f;
                        }
                        numberOfFireworks = (int)fireworksAdjustment;
                    }
                    if ((int)menuFrequencyFloat == 3)
                    {
                        // High setting: bounds of -2 to -1.2 and 1.2 to 2, so the level wanders
                        // fastest.
                        fireworksSlide = RandomBetween(RandomBetween(-2f, -1.2f), RandomBetween(1.2f, 2f));

                        fireworksAdjustment += fireworksSlide;

                        if (fireworksAdjustment > 50f)
                        {
                            fireworksAdjustment = 50f;
                        }

                        if (fireworksAdjustment < 0f)
                        {
                            fireworksAdjustment = 0f;
                        }
                        numberOfFireworks = (int)fireworksAdjustment;
                    }
                }

                // Recounted from zero every update: live user shells with either power above 90
                // are the big manual launches, and the full version caps those at 7.
                numUserShells = 0;
                for (int x = 0; x <= 49; x++)
                {
                    if (shells[x].IsUserShell && !shells[x].ShellDead)
                    {
                        if (shells[x].ShellPow1 > 90f || shells[x].ShellPow2 > 90f)
                        {
                            numUserShells++;
                        }
                    }

                    // Dead automatic shells in slots above the launch count keep having their
                    // waits pushed back, so their deadline never passes. When the count grows to
                    // include them, each one launches after the rest of its wait.
                    if (shells[x].ShellDead && x > numberOfFireworks && !shells[x].IsUserShell)
                    {
                        shells[x].NextShellTime += gameTime.ElapsedGameTime;
                    }

                    // Moves the wiggle and reverses it once it passes 1 or -1. For example, at
                    // rate 0.2 from -1 it goes -0.8, -0.6 and onward to 1.2, then heads back down.
                    wigglePos[x] = wigglePos[x] + wiggleDir[x] * wiggleRate[x];

                    if (wigglePos[x] > 1f && wiggleDir[x] == 1)
                    {
                        wiggleDir[x] = -1;
                    }
                    if (wigglePos[x] < -1f && wiggleDir[x] == -1)
                    {
                        wiggleDir[x] = 1;
                    }

                    if (!shells[x].ShellDead)
                    {
                        // A constant downward push on every live shell, in addition to the world's
                        // gravity, which curves the launch into an arc.
                        shells[x].ShellBody.ApplyForce(new Vector2(0f, 5f));
                    }

                    // Lays smoke only while the shell is alive and moving faster than 1.
                    if (shells[x].ShellBody.LinearVelocity.Length() > 1 && !shells[x].ShellDead && (int)RandomBetween(0f, 0f) == 0)
                    {
                        float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                        UpdateSmokeTrail(dt, Color.White, shells[x].ShellPow1,x);
                    }

                    // A shell bursts once its downward speed passes 10 (screen y grows downward),
                    // which happens shortly after the top of its arc. The same block then marks it
                    // dead, so each launch bursts only once.
                    if (shells[x].ShellBody.LinearVelocity.Y > 10f && !shells[x].ShellDead)
                    {
                        float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
                        UpdateExplosionTrail(dt, shells[x].ShellBody.Position, shells[x].ShellExplosionColor1, shells[x].ShellPow1, 
                            shells[x].ShellExplosionCount1, shells[x].ShellExplosionForce1, shells[x].ShellExplosionLife1, shells[x].ShellExplosionErratic1, shells[x].ShellExplosionFlicker1,
                            shells[x].ExplosionInitialHeadingLow1, shells[x].ExplosionInitialHeadingHigh1, shells[x].Explosion1Trail, shells[x].Explosion2Trail, 
                            shells[x].ShellExplosionTexture1);

                        // The second burst swaps the trail flag order, so each burst receives its
                        // own trail flag first.
                        UpdateExplosionTrail(dt, shells[x].ShellBody.Position, shells[x].ShellExplosionColor2, shells[x].ShellPow2,
                            shells[x].ShellExplosionCount2, shells[x].ShellExplosionForce2, shells[x].ShellExplosionLife2, shells[x].ShellExplosionErratic2, shells[x].ShellExplosionFlicker2,
                            shells[x].ExplosionInitialHeadingLow2, shells[x].ExplosionInitialHeadingHigh2, shells[x].Explosion2Trail, shells[x].Explosion1Trail,
                            shells[x].ShellExplosionTexture2);


                        // One very faint white smoke particle (alpha 10) per burst, sized from the
                        // primary power.
                        UpdateBGSmoke(dt, shells[x].ShellBody.Position, new Color(255, 255, 255, 10), shells[x].ShellPow1);

                        // One flash particle at half the primary power per burst, using the
                        // shell's flash texture.
                        UpdateFlashTrail(dt, shells[x].ShellBody.Position, new Color(255, 255, 255, 100), shells[x].ShellPow1 / 2, 1, 0, .5f, 0, false, 0, 359, shells[x].ShellFlashTexture);

                        // Each burst adds ShellPow1/100 to both motors; ShellPow1 100 adds 1.0.
                        // Because the check comes before the add, one burst can overshoot 4.5: for
                        // example, 4.4 + 1.0 = 5.4.
                        if (rumbleAmountLeft < 4.5f)
                        {
                            rumbleAmountLeft += shells[x].ShellPow1 / 100;
                        }
                        if (rumbleAmountRight < 4.5f)
                        {
                            rumbleAmountRight += shells[x].ShellPow1 / 100;
                        }

                        // The crowd category volume is set from the setting on every burst, and
                        // isCrowdOn follows whether the whole percentage is above 0.
                        if ((int)crowdVolume > 0)
                        {
                            isCrowdOn = true;
                            catCrowd.SetVolume(crowdVolume / 100f);
                        }
                        else
                        {
                            isCrowdOn = false;
                            catCrowd.SetVolume(0f);
                        }

                        if (isCrowdOn)
                        {
                            // Mid-power bursts up in the sky (y below 600) get a cheer pair placed
                            // at the shell's x, in front of the listener.
                            if (shells[x].ShellPow1 > 80 && shells[x].ShellPow1 < 110 && shells[x].ShellBody.Position.Y < 600)
                        {
                            emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, 10);
                            // r.Next(7) gives 0 to 6. Values 1 to 5 choose the listed pairs, and
                            // both 0 and 6 fall through to the last pair, which therefore plays
                            // twice as often.
                            int crowdSound1 = r.Next(7);
                            if (crowdSound1 == 1)
                            {
                                soundBank.PlayCue("crowdWoa3", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy3", listener1, emitter1);
                            }
                            else if (crowdSound1 == 2)
                            {
                                soundBank.PlayCue("crowdWoa3", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy2", listener1, emitter1);
                            }
                            else if (crowdSound1 == 3)
                            {
                                soundBank.PlayCue("crowdWoa1", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy6", listener1, emitter1);
                            }
                            else if (crowdSound1 == 4)
                            {
                                soundBank.PlayCue("crowdWoa1", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy5", listener1, emitter1);
                            }
                            else if (crowdSound1 == 5)
                            {
                                soundBank.PlayCue("crowdWoa3", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy4", listener1, emitter1);
                            }
                            else
                            {
                                soundBank.PlayCue("crowdWoa1", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy1", listener1, emitter1);
                            }
                        }
                        // Bursts of power 100 to 110 low down (y 600 or more) play a scared cue
                        // behind the listener.
                        if (shells[x].ShellPow1 > 100 && shells[x].ShellPow1 < 110 && shells[x].ShellBody.Position.Y >= 600)
                        {
                            emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                            soundBank.PlayCue("crowdScared1", listener1, emitter1);
                        }
                        // Strong non-mega bursts high up (y below 500) play a cheer pair chosen by
                        // r.Next(3), where 1 picks the first pair and 0 or 2 the second, followed
                        // by an extra cheer.
                        if (shells[x].ShellPow1 >= 110 && shells[x].ShellBody.Position.Y < 500 && !shells[x].IsMegaShell)
                        {
                            emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, 10);
                            int crowdSound1 = r.Next(3);
                            if (crowdSound1 == 1)
                            {
                                soundBank.PlayCue("crowdWoa2", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy2", listener1, emitter1);
                            }
                            else
                            {
                                soundBank.PlayCue("crowdWoa2", listener1, emitter1);
                                soundBank.PlayCue("crowdHappy1", listener1, emitter1);
                            }
                            soundBank.PlayCue("crowdHappy2", listener1, emitter1);
                        }

                        // Strong bursts low down play a scared and an injured reaction. The second
                        // cue is placed at the negated x, off the left edge, so the two reactions
                        // land in different places.
                        if (shells[x].ShellPow1 >= 90 && shells[x].ShellBody.Position.Y > 500)
                        {
                            int crowdSound1 = r.Next(5);
                            if (crowdSound1 == 1)
                            {
                                emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdScared1", listener1, emitter1);
                                emitter1.Position = new Vector3(-shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdInjured2", listener1, emitter1);
                            }
                            else if (crowdSound1 == 2)
                            {
                                emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdScared4", listener1, emitter1);
                                emitter1.Position = new Vector3(-shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdInjured2", listener1, emitter1);
                            }
                            else if (crowdSound1 == 3)
                            {
                                emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdScared3", listener1, emitter1);
                                emitter1.Position = new Vector3(-shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdInjured3", listener1, emitter1);
                            }
                            else if (crowdSound1 == 4)
                            {
                                emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdInjured2", listener1, emitter1);
                                emitter1.Position = new Vector3(-shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdScared4", listener1, emitter1);
                            }
                            else
                            {
                                emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdScared3", listener1, emitter1);
                                emitter1.Position = new Vector3(-shells[x].ShellBody.Position.X, 0, -10);
                                soundBank.PlayCue("crowdInjured4", listener1, emitter1);
                            }
                        }
                        // Mega shells bursting high up get three extra crowd cues behind the
                        // listener.
                        if (shells[x].IsMegaShell && shells[x].ShellBody.Position.Y < 500)
                        {
                            emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, 0, -10);
                            soundBank.PlayCue("crowdWoa3", listener1, emitter1);
                            soundBank.PlayCue("crowdInjured3", listener1, emitter1);
                            soundBank.PlayCue("crowdWoa1", listener1, emitter1);
                        }
                        }

                        // The blast cues below play from the shell's exact screen position at z 0.
                        emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, shells[x].ShellBody.Position.Y, 0);

                        // Non-mega blast sounds go by primary power: below 50, 50 to 80, and 80 or
                        // more each use their own cue. A mega shell layers three blast cues
                        // instead.
                        if (!shells[x].IsMegaShell)
                        {
                            if (shells[x].ShellPow1 < 50)
                            {
                                soundBank.PlayCue("explosion2", listener1, emitter1);
                            }
                            if (shells[x].ShellPow1 >= 50 && shells[x].ShellPow1 < 80)
                            {
                                soundBank.PlayCue("explosion7", listener1, emitter1);
                            }
                            if (shells[x].ShellPow1 >= 80)
                            {
                                soundBank.PlayCue("explosion1", listener1, emitter1);
                            }
                        }
                        else
                        {
                            soundBank.PlayCue("explosion3", listener1, emitter1);
                            soundBank.PlayCue("explosion7", listener1, emitter1);
                            soundBank.PlayCue("explosion8", listener1, emitter1);
                        }

                        // A burst with either flicker flag on adds one more blast cue.
                        if (shells[x].ShellExplosionFlicker1 || shells[x].ShellExplosionFlicker2)
                        {
                            soundBank.PlayCue("explosion3", listener1, emitter1);
                        }

                        // Each burst adds ShellPow1/250 to backColor, which is kept within 0 to
                        // maxBackColor.
                        backColor += shells[x].ShellPow1 / 250;
                        backColor = MathHelper.Clamp(backColor, 0f, maxBackColor);

                        // Retiring the shell clears its user and mega marks, so a manual or mega
                        // launch relaunches only once and the slot then returns to automatic use.
                        shells[x].ShellDead = true;
                        shells[x].IsUserShell = false;
                        shells[x].IsMegaShell = false;
                        shells[x].ShellDeadTime = gameTime.TotalRealTime;
                        shells[x].ShellBody.Position = new Vector2(-100f, -100f);
                        shells[x].ShellBody.Enabled = false;

                    }

                    // Relaunch when a dead shell's wait since its death has passed and its slot is
                    // below the launch count, or at once when a dead shell has been marked as a
                    // user shell.
                    if ((shells[x].ShellDead && gameTime.TotalRealTime > shells[x].ShellDeadTime.Add(shells[x].NextShellTime) && x < numberOfFireworks) || 
                        (shells[x].ShellDead && shells[x].IsUserShell))
                    {
                        string trailTextureHold = "";
                        string explosionTextureHold1 = "";
                        string explosionTextureHold2 = "";
                        // Plain launches use the bwball flash; the ultra and mega branches below
                        // switch it to flare2.
                        shells[x].ShellFlashTexture = "bwball";
                        // r.Next(0, 5) gives 0 to 4, one trail texture each, equally likely.
                        int texturerand = r.Next(0, 5);
                        if (texturerand == 0)
                        {
                            trailTextureHold = "sparks";
                        }
                        if (texturerand == 1)
                        {
                            trailTextureHold = "sparks2";
                        }
                        if (texturerand == 2)
                        {
                            trailTextureHold = "sparks3";
                        }
                        if (texturerand == 3)
                        {
                            trailTextureHold = "sparks4";
                        }
                        if (texturerand == 4)
                        {
                            trailTextureHold = "bwball";
                        }
                        shells[x].ShellTrailTexture = trailTextureHold;

                        // r.Next(1, 6) gives 1 to 5, so each explosion texture is one of five,
                        // equally likely.
                        texturerand = r.Next(1, 6);
                        if (texturerand == 1)
                        {
                            explosionTextureHold1 = "sparks";
                        }
                        if (texturerand == 2)
                        {
                            explosionTextureHold1 = "sparks2";
                        }
                        if (texturerand == 3)
                        {
                            explosionTextureHold1 = "sparks3";
                        }
                        if (texturerand == 4)
                        {
                            explosionTextureHold1 = "sparks4";
                        }
                        if (texturerand == 5)
                        {
                            explosionTextureHold1 = "bwball";
                        }
                        shells[x].ShellExplosionTexture1 = explosionTextureHold1;

                        texturerand = r.Next(1, 6);
                        if (texturerand == 1)
                        {
                            explosionTextureHold2 = "sparks";
                        }
                        if (texturerand == 2)
                        {
                            explosionTextureHold2 = "sparks2";
                        }
                        if (texturerand == 3)
                        {
                            explosionTextureHold2 = "sparks3";
                        }
                        if (texturerand == 4)
                        {
                            explosionTextureHold2 = "sparks4";
                        }
                        if (texturerand==5)
                        {
                            explosionTextureHold2 = "bwball";
                        }
                        shells[x].ShellExplosionTexture2 = explosionTextureHold2;

                        // New launch angle and launch power. The launch code below pushes with
                        // ShellLaunchPow, or replaces it with a value from the right stick.
                        shells[x].ShellAngle = RandomBetween(0f, 180f);
                        shells[x].ShellLaunchPow = RandomBetween(1500f, 3000f);

                        shells[x].ShellExplosionLife1 = RandomBetween(1f, 4f);
                        shells[x].ShellExplosionLife2 = RandomBetween(.5f, 3.5f);
                        shells[x].ShellExplosionForce1 = RandomBetween(1f, 3f);
                        shells[x].ShellExplosionForce2 = RandomBetween(.5f, 2.5f);

                        // Flicker is rolled in two steps: a 1-in-5 chance to roll at all, then an
                        // even chance for each burst. So each flag ends up on for about 1 shell in
                        // 10.
                        if (r.Next(5) == 1)
                        {
                            if (r.Next(2) == 1)
                            {
                                shells[x].ShellExplosionFlicker1 = true;
                            }
                            else
                            {
                                shells[x].ShellExplosionFlicker1 = false;
                            }

                            if (r.Next(2) == 1)
                            {
                                shells[x].ShellExplosionFlicker2 = true;
                            }
                            else
                            {
                                shells[x].ShellExplosionFlicker2 = false;
                            }
                        }
                        else
                        {
                            shells[x].ShellExplosionFlicker1 = false;
                            shells[x].ShellExplosionFlicker2 = false;
                        }

                        // r.Next(1, 3) returns 1 or 2, so each trail flag is an even coin flip.
                        if (r.Next(1, 3) == 1)
                        {
                            shells[x].Explosion1Trail = true;
                        }
                        else
                        {
                            shells[x].Explosion1Trail = false;
                        }
                        if (r.Next(1, 3) == 1)
                        {
                            shells[x].Explosion2Trail = true;
                        }
                        else
                        {
                            shells[x].Explosion2Trail = false;
                        }

                        // scaling ties shell power to the left stick during the show, and is a
                        // random 1 to 1.5 on the start screen and main menu, where the stick
                        // drives the menus instead.
                        float scaling = 0f;
                        if (!shells[x].IsUserShell)
                        {
                            if (!isStartScreen && !isStartMenu)
                            {
                                // Automatic shells: the stick maps linearly from 0.43 (stick down)
                                // through 0.71 (centre) to 1.0 (stick up).
                                scaling = ((gps.ThumbSticks.Left.Y + 2.5f) / 3.5f);
                            }
                            else
                            {
                                scaling = RandomBetween(1f, 1.5f);
                            }

                            // One automatic shell in ten is a big one, with powers in the 90s to
                            // 110s before scaling and denser bursts; the rest use 50–90 and
                            // 40.5–80.
                            if (r.Next(10) == 1)
                            {
                                shells[x].ShellPow1 = RandomBetween(90 * scaling, 110 * scaling);
                                shells[x].ShellPow2 = RandomBetween(80.5f * scaling, 100 * scaling);
                                // Burst counts follow power: for example, ShellPow1 100 gives 30
                                // particles and ShellPow2 90 gives 9, before the trail adjustment
                                // below.
                                shells[x].ShellExplosionCount1 = (int)(shells[x].ShellPow1 * .3f);
                                shells[x].ShellExplosionCount2 = (int)(shells[x].ShellPow2 * .1f);
                            }
                            else
                            {
                                shells[x].ShellPow1 = RandomBetween(50 * scaling, 90 * scaling);
                                shells[x].ShellPow2 = RandomBetween(40.5f * scaling, 80 * scaling);
                                shells[x].ShellExplosionCount1 = (int)(shells[x].ShellPow1 * .1f);
                                shells[x].ShellExplosionCount2 = (int)(shells[x].ShellPow2 * .05f);
                            }
                        }
                        else
                        {
                            if (!isStartScreen && !isStartMenu)
                            {
                                // User shells: (y + 1.5) / 3 + 0.2 gives 0.37 with the stick down,
                                // 0.7 at centre and about 1.03 up. ShellPow1 is exactly 100 times
                                // that, since both bounds are equal.
                                scaling = ((gps.ThumbSticks.Left.Y + 1.5f) / 3f + .2f);
                            }
                            else
                            {
                                scaling = RandomBetween(1f, 1.5f);
                            }

                            shells[x].ShellPow1 = RandomBetween(100 * scaling, 100 * scaling);
                            shells[x].ShellPow2 = RandomBetween(60 * scaling, 100 * scaling);
                            shells[x].ShellExplosionCount1 = (int)(shells[x].ShellPow1 * .3f);
                            shells[x].ShellExplosionCount2 = (int)(shells[x].ShellPow2 * .1f);
                        }

                        // Holding the left stick below -0.2 during the show launches shells
                        // without burst trails.
                        if (gps.ThumbSticks.Left.Y < -.2f && !isStartScreen && !isStartMenu)
                        {
                            shells[x].Explosion1Trail = false;
                            shells[x].Explosion2Trail = false;
                        }

                        // Bursts with trails get half the particles and bursts without get double.
                        // Integer division rounds down, so 15 becomes 7, while 30 without a trail
                        // becomes 60.
                        if (shells[x].Explosion1Trail)
                        {
                            shells[x].ShellExplosionCount1 = shells[x].ShellExplosionCount1 / 2;
                        }
                        else
                        {
                            shells[x].ShellExplosionCount1 = shells[x].ShellExplosionCount1 * 2;
                        }
                        if (shells[x].Explosion2Trail)
                        {
                            shells[x].ShellExplosionCount2 = shells[x].ShellExplosionCount2 / 2;
                        }
                        else
                        {
                            shells[x].ShellExplosionCount2 = shells[x].ShellExplosionCount2 * 2;
                        }

                        // With no colour filter set, each burst colour is one of white, red,
                        // yellow, green or blue, equally likely.
                        int rand2 = 0;
                        if (!isRed && !isGreen && !isBlue && !isYellow && !isWhite)
                        {
                            rand2 = random.Next(0, 5);
                            if (rand2 == 0)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 255, 255);
                            }
                            if (rand2 == 1)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 0, 0);
                            }
                            if (rand2 == 2)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 255, 0);
                            }
                            if (rand2 == 3)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 255, 0);
                            }
                            if (rand2 == 4)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 0, 255);
                            }
                            if (rand2 == 5)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 0, 255);
                            }

                            rand2 = random.Next(0, 5);
                            if (rand2 == 0)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 255, 255);
                            }
                            if (rand2 == 1)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 0, 0);
                            }
                            if (rand2 == 2)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 255, 0);
                            }
                            if (rand2 == 3)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 255, 0);
                            }
                            if (rand2 == 4)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 0, 255);
                            }
                            if (rand2 == 5)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 0, 255);
                            }
                        }

                        // With some filters set, rolls repeat until one lands on a selected
                        // colour. The loop always ends because at least one flag is true; for
                        // example, with only red and blue set, each roll is accepted with chance 2
                        // in 5.
                        if (isRed || isGreen || isBlue || isYellow || isWhite)
                        {
                            do
                            {
                                rand2 = random.Next(0, 5);
                                if (rand2 == 0 && isWhite || rand2 == 1 && isRed || rand2 == 2 && isYellow || rand2 == 3 && isGreen || rand2 == 4 && isBlue)
                                {
                                    break;
                                }
                            } while (true);
                            if (rand2 == 0)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 255, 255);
                            }
                            if (rand2 == 1)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 0, 0);
                            }
                            if (rand2 == 2)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 255, 0);
                            }
                            if (rand2 == 3)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 255, 0);
                            }
                            if (rand2 == 4)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 0, 255);
                            }


                            do
                            {
                                rand2 = random.Next(0, 5);
                                if (rand2 == 0 && isWhite || rand2 == 1 && isRed || rand2 == 2 && isYellow || rand2 == 3 && isGreen || rand2 == 4 && isBlue)
                                {
                                    break;
                                }
                            } while (true);
                            if (rand2 == 0)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 255, 255);
                            }
                            if (rand2 == 1)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 0, 0);
                            }
                            if (rand2 == 2)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 255, 0);
                            }
                            if (rand2 == 3)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 255, 0);
                            }
                            if (rand2 == 4)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 0, 255);
                            }
                        }

                        // With all five filters set, the colours are rolled once more without
                        // restriction, which gives the same five-way spread as the filtered rolls.
                        if (isRed && isGreen && isBlue && isYellow && isWhite)
                        {
                            rand2 = random.Next(0, 5);
                            if (rand2 == 0)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 255, 255);
                            }
                            if (rand2 == 1)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 0, 0);
                            }
                            if (rand2 == 2)
                            {
                                shells[x].ShellExplosionColor1 = new Color(255, 255, 0);
                            }
                            if (rand2 == 3)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 255, 0);
                            }
                            if (rand2 == 4)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 0, 255);
                            }
                            if (rand2 == 5)
                            {
                                shells[x].ShellExplosionColor1 = new Color(0, 0, 255);
                            }

                            rand2 = random.Next(0, 5);
                            if (rand2 == 0)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 255, 255);
                            }
                            if (rand2 == 1)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 0, 0);
                            }
                            if (rand2 == 2)
                            {
                                shells[x].ShellExplosionColor2 = new Color(255, 255, 0);
                            }
                            if (rand2 == 3)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 255, 0);
                            }
                            if (rand2 == 4)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 0, 255);
                            }
                            if (rand2 == 5)
                            {
                                shells[x].ShellExplosionColor2 = new Color(0, 0, 255);
                            }
                        }

                        // Clears the body's leftover motion and forces from its last flight before
                        // the new launch force is applied.
                        shells[x].ShellBody.ResetDynamics();
                        // The next wait is 1 to 4 seconds, counted from this shell's next death.
                        shells[x].NextShellTime = new System.TimeSpan(0, 0, 0, 0, r.Next(3000) + 1000);

                        // Re-enabling the body and clearing ShellDead makes the shell live for
                        // smoke, burst checks and drawing.
                        shells[x].ShellBody.Enabled = true;
                        shells[x].ShellDead = false;

                        //ultraShell

                        if (r.Next(0, 30) == 0)
                        {
                            // One relaunch in thirty becomes an ultra shell unless the left stick
                            // is held below -0.4. It fires straight up with fixed launch power
                            // 2600 and overrides the earlier rolls with higher power and more
                            // particles.
                            if (gps.ThumbSticks.Left.Y > -.4f)
                            {
                                shells[x].ShellFlashTexture = "flare2";

                                // r.Next(1, 7) gives 1 to 6, so ultra shells can also use the
                                // smokeTrail texture, which plain shells never get.
                                int newrand = r.Next(1, 7);
                                if (newrand == 1)
                                {
                                    explosionTextureHold1 = "bwball";
                                }
                                if (newrand == 2)
                                {
                                    explosionTextureHold1 = "smokeTrail";
                                }
                                if (newrand == 3)
                                {
                                    explosionTextureHold1 = "sparks";
                                }
                                if (newrand == 4)
                                {
                                    explosionTextureHold1 = "sparks2";
                                }
                                if (newrand == 5)
                                {
                                    explosionTextureHold1 = "sparks3";
                                }
                                if (newrand == 6)
                                {
                                    explosionTextureHold1 = "sparks4";
                                }
                                shells[x].ShellExplosionTexture1 = explosionTextureHold1;

                                newrand = r.Next(1, 7);
                                if (newrand == 1)
                                {
                                    explosionTextureHold2 = "bwball";
                                }

                                if (newrand == 2)
                                {
                                    explosionTextureHold2 = "smokeTrail";
                                }
                                if (newrand == 3)
                                {
                                    explosionTextureHold2 = "sparks";
                                }
                                if (newrand == 4)
                                {
                                    explosionTextureHold2 = "sparks2";
                                }
                                if (newrand == 5)
                                {
                                    explosionTextureHold2 = "sparks3";
                                }
                                if (newrand == 6)
                                {
                                    explosionTextureHold2 = "sparks4";
                                }
                                shells[x].ShellExplosionTexture2 = explosionTextureHold2;
                                shells[x].ShellAngle = 90f;
                                shells[x].ShellLaunchPow = 2600f;

                                shells[x].ShellExplosionLife1 = RandomBetween(2f, 2.5f);
                                shells[x].ShellExplosionLife2 = RandomBetween(1f, 2f);
                                shells[x].ShellExplosionForce1 = RandomBetween(2f, 3.5f);
                                shells[x].ShellExplosionForce2 = RandomBetween(.5f, 1.5f);

                                if (r.Next(0, 2) == 0)
                                {
                                    shells[x].ShellExplosionFlicker1 = true;
                                }
                                else
                                {
                                    shells[x].ShellExplosionFlicker1 = false;
                                }

                                if (r.Next(0, 2) == 0)
                                {
                                    shells[x].ShellExplosionFlicker2 = false;
                                }
                                else
                                {
                                    shells[x].ShellExplosionFlicker2 = true;
                                }

                                if (r.Next(0, 2) == 0)
                                {
                                    shells[x].Explosion1Trail = true;
                                }
                                else
                                {
                                    shells[x].Explosion1Trail = false;
                                }

                                if (r.Next(0, 2) == 0)
                                {
                                    shells[x].Explosion2Trail = true;
                                }
                                else
                                {
                                    shells[x].Explosion2Trail = false;
                                }

                                scaling = 4f;
                                shells[x].ShellPow1 = RandomBetween(120f, 140f);
                                shells[x].ShellPow2 = RandomBetween(110f, 140f);
                                shells[x].ShellExplosionCount1 = r.Next(30, 50);
                                shells[x].ShellExplosionCount2 = r.Next(20, 50);
                            }
                        }

                        // A mega shell, marked from the start screen, overrides everything above:
                        // it fires straight up with both trails, powers of 150 to 200 and 140 to
                        // 170, and 70 to 89 particles per burst.
                        if (shells[x].IsMegaShell)
                        {
                            shells[x].ShellFlashTexture = "flare2";

                            int newrand = r.Next(1, 5);
                            if (newrand == 1)
                            {
                                explosionTextureHold1 = "bwball";
                            }
                            if (newrand == 2)
                            {
                                explosionTextureHold1 = "sparks2";
                            }
                            if (newrand == 3)
                            {
                                explosionTextureHold1 = "sparks3";
                            }
                            if (newrand == 4)
                            {
                                explosionTextureHold1 = "sparks4";
                            }
                            shells[x].ShellExplosionTexture1 = explosionTextureHold1;

                            newrand = r.Next(1, 5);
                            if (newrand == 1)
                            {
                                explosionTextureHold2 = "bwball";
                            }

                            if (newrand == 2)
                            {
                                explosionTextureHold2 = "sparks2";
                            }
                            if (newrand == 3)
                            {
                                explosionTextureHold2 = "sparks3";
                            }
                            if (newrand == 4)
                            {
                                explosionTextureHold2 = "sparks4";
                            }
                            shells[x].ShellExplosionTexture2 = explosionTextureHold2;
                            shells[x].ShellAngle = 90f;
                            shells[x].ShellLaunchPow = 2600f;


                            shells[x].ShellExplosionLife1 = RandomBetween(2f, 2.5f);
                            shells[x].ShellExplosionLife2 = RandomBetween(2f, 2.5f);
                            shells[x].ShellExplosionForce1 = RandomBetween(1f, 2.5f);
                            shells[x].ShellExplosionForce2 = RandomBetween(.5f, 2f);

                            if (r.Next(0, 2) == 0)
                            {
                                shells[x].ShellExplosionFlicker1 = true;
                            }
                            else
                            {
                                shells[x].ShellExplosionFlicker1 = false;
                            }

                            if (r.Next(0, 2) == 0)
                            {
                                shells[x].ShellExplosionFlicker2 = false;
                            }
                            else
                            {
                                shells[x].ShellExplosionFlicker2 = true;
                            }

                            shells[x].Explosion1Trail = true;
                            shells[x].Explosion2Trail = true;
                            scaling = 4f;
                            shells[x].ShellPow1 = RandomBetween(150f, 200f);
                            shells[x].ShellPow2 = RandomBetween(140f, 170f);
                            shells[x].ShellExplosionCount1 = r.Next(70, 90);
                            shells[x].ShellExplosionCount2 = r.Next(70, 90);
                        }

                        // The right stick's x sets the sideways launch force, from -2000 to 2000.
                        float shellXPos = gps.ThumbSticks.Right.X * (2000);
                        // Aimed launch: past the 0.1 dead zone, during the show only, the shell
                        // starts at the screen centre. Launch power comes from the stick's
                        // vertical reach: |y| = 1 gives about 1.22^0.72 * 2850 ≈ 3290, and |y| = 0
                        // gives about 0.22^0.72 * 2850 ≈ 960.
                        if (gps.ThumbSticks.Right.Length() > .1f && !isStartScreen && !isStartMenu)
                        {
                            shells[x].ShellLaunchPow = (float)Math.Pow((Math.Abs(gps.ThumbSticks.Right.Y) + .22), .72) * 2850;
                            // Starts between 100 and 150 pixels above the bottom edge, so y is 570
                            // to 620.
                            shells[x].ShellBody.Position = new Vector2(
                                (float)graphics.PreferredBackBufferWidth / 2,
                                 (float)graphics.PreferredBackBufferHeight - 100 - (float)(r.NextDouble() * 50));
                            shells[x].ShellBody.ApplyForce(new Vector2(shellXPos, -shells[x].ShellLaunchPow));

                        }
                        else
                        {
                            // Unaimed launch: x is spread 300 pixels either side of the centre
                            // (340 to 940), with a random sideways push of -500 to 500 and the
                            // rolled launch power.
                            shells[x].ShellBody.Position = new Vector2(
                               (float)graphics.PreferredBackBufferWidth / 2 + (float)(r.NextDouble() * 600 - 300),
                                (float)graphics.PreferredBackBufferHeight - 100 - (float)(r.NextDouble() * 50));
                            shells[x].ShellBody.ApplyForce(new Vector2((float)(r.NextDouble() * 1000) - 500, -shells[x].ShellLaunchPow));
                        }

                        // A random spin of -2500 to 2500 per launch.
                        shells[x].ShellBody.ApplyTorque((float)(r.NextDouble() * 5000) - 2500);

                        // The launch cue comes from the shell's start point, placed behind the
                        // listener at z -20.
                        emitter1.Position = new Vector3(shells[x].ShellBody.Position.X, shells[x].ShellBody.Position.Y, -20);

                        // Because && binds tighter than ||, any shell with ShellPow1 above 90
                        // plays Mortar, mega or not, while ShellPow2 above 90 counts only for
                        // non-mega shells. Other non-mega shells play a lighter launch cue, and
                        // mega shells also play Mortar2 below.
                        if (shells[x].ShellPow1 > 90 || shells[x].ShellPow2 > 90 && !shells[x].IsMegaShell)
                        {
                            soundBank.PlayCue("Mortar", listener1, emitter1);
                        }
                        else if (!shells[x].IsMegaShell)
                        {
                            soundBank.PlayCue("explosion4", listener1, emitter1);
                        }
                        if (shells[x].IsMegaShell)
                        {
                            soundBank.PlayCue("Mortar2", listener1, emitter1);
                        }
                    }
                }

                // Show controls, active only when neither the press-start screen nor the main menu
                // is up.
                if (!isStartScreen && !isStartMenu)
                {
                    // Each fresh left-shoulder press outside pause marks one dead shell as a user
                    // shell. The relaunch branch above then fires it on the next update, and the
                    // slot's dead time is set to now.
                    if (!isPaused && gps.IsButtonDown(Buttons.LeftShoulder) && lastGPS.IsButtonUp(Buttons.LeftShoulder))
                    {
                        // A press is ignored until 100 ms have passed since the previous manual
                        // launch.
                        if (gameTime.TotalRealTime - lastManualTime > new System.TimeSpan(0, 0, 0, 0, timeBetweenManuals))
                        {
                            if (!isTrial)
                            {
                                // Full version with the left stick below 0.4: takes the first dead
                                // shell from the whole pool of 50.
                                if (gps.ThumbSticks.Left.Y < .4f)
                                {
                                    for (int x = 0; x <= 49; x++)
                                    {
                                        if (shells[x].ShellDead)
                                        {
                                            shells[x].ShellDeadTime = gameTime.TotalRealTime;
                                            shells[x].NextShellTime = shells[x].ShellDeadTime + new TimeSpan(0, 0, 0, 0, 1);
                                            shells[x].IsUserShell = true;
                                            lastManualTime = gameTime.TotalRealTime;
                                            break;
                                        }
                                    }
                                }
                            }
                            // Full version with the stick raised to 0.4 or more, while fewer than
                            // 7 big user shells are live: also takes the first dead shell from the
                            // whole pool.
                            if (!isTrial && gps.ThumbSticks.Left.Y >= .4f && numUserShells < 7)
                            {
                                for (int x = 0; x <= 49; x++)
                                {
                                    if (shells[x].ShellDead)
                                    {
                                        shells[x].ShellDeadTime = gameTime.TotalRealTime;
                                        shells[x].NextShellTime = shells[x].ShellDeadTime + new TimeSpan(0, 0, 0, 0, 1);
                                        shells[x].IsUserShell = true;
                                        lastManualTime = gameTime.TotalRealTime;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // Runs whenever the condition above fails, which covers every
                                // trial press, a full-version press with the stick below 0.4, and
                                // a press at the cap of 7. It looks only at slots 0 to 5.
                                for (int x = 0; x <= 5; x++)
                                {
                                    if (shells[x].ShellDead)
                                    {
                                        shells[x].ShellDeadTime = gameTime.TotalRealTime;
                                        shells[x].NextShellTime = shells[x].ShellDeadTime + new TimeSpan(0, 0, 0, 0, 1);
                                        shells[x].IsUserShell = true;
                                        lastManualTime = gameTime.TotalRealTime;
                                        break;
                                    }
                                }
                            }
                        }
                    }


                    if (gps.IsButtonDown(Buttons.DPadLeft) && lastGPS.IsButtonUp(Buttons.DPadLeft))
                    {
                        currentBGImage--;
                        // Stepping left from the first backdrop wraps to lastBGImageIndex (16), the
                        // last entry "Black", in the full version. In the trial it wraps to 3, so
                        // the trial cycles only through indices 0 to 3.
                        if (currentBGImage == -1 && !isTrial)
                        { currentBGImage = lastBGImageIndex; }
                        if (currentBGImage == -1 && isTrial)
                        { currentBGImage = 3; }
                        this.bg1 = Content.Load<Texture2D>(@"locations\" + bgImages[currentBGImage]);
                        bgLabelFade = 255;
                    }

                    // Stepping right past lastBGImageIndex wraps to 0 in the full version; in the
                    // trial, stepping past 3 wraps to 0.
                    if (gps.IsButtonDown(Buttons.DPadRight) && lastGPS.IsButtonUp(Buttons.DPadRight))
                    {
                        currentBGImage++;
                        if (currentBGImage == (lastBGImageIndex + 1)&& !isTrial)
                        { currentBGImage = 0; }
                        if (currentBGImage == 4 && isTrial)
                        { currentBGImage = 0; }
                        this.bg1 = Content.Load<Texture2D>(@"locations\" + bgImages[currentBGImage]);
                        bgLabelFade = 255;
                    }

                    // Held D-pad down or up changes brightness by 0.5 per update, clamped to
                    // 0–255; it is not a single-press step.
                    if (gps.IsButtonDown(Buttons.DPadDown))
                    {
                        bgBrightness -= .5f;
                        if (bgBrightness <= 0f)
                        {
                            bgBrightness = 0f;
                        }
                    }

                    if (gps.IsButtonDown(Buttons.DPadUp))
                    {
                        bgBrightness += .5f;
                        if (bgBrightness >= 255f)
                        {
                            bgBrightness = 255f;
                        }
                    }

                    // A, B, X, Y and the right shoulder toggle the green, red, blue, yellow and
                    // white filters on each fresh press. The GUI brightens each button icon while
                    // its filter is on.
                    if (gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                    {
                        isGreen = !isGreen;
                    }

                    if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                    {
                        isRed = !isRed;
                    }

                    if (gps.IsButtonDown(Buttons.X) && lastGPS.IsButtonUp(Buttons.X))
                    {
                        isBlue = !isBlue;
                    }

                    if (gps.IsButtonDown(Buttons.Y) && lastGPS.IsButtonUp(Buttons.Y))
                    {
                        isYellow = !isYellow;
                    }

                    if (gps.IsButtonDown(Buttons.RightShoulder) && lastGPS.IsButtonUp(Buttons.RightShoulder))
                    {
                        isWhite = !isWhite;
                    }

                    // Back sets the launch level to zero, which stops automatic launches until a
                    // trigger raises it again.
                    if (gps.IsButtonDown(Buttons.Back) && lastGPS.IsButtonUp(Buttons.Back))
                    {
                        numberOfFireworks = 0;
                        fireworksAdjustment = 0;
                    }
                }

                // Vibration is sent only during the show and only with rumble enabled; the levels
                // keep decaying either way.
                if (isRumbleOn && !isStartMenu && !isStartScreen)
                {
                    GamePad.SetVibration(playerIndex, rumbleAmountLeft, rumbleAmountRight);
                }
                // Rumble drops by 0.03 per unpaused update, so a level of 4.5 runs out in 150
                // updates, about 0.75 s. A small negative remainder is set to 0 on the next
                // update.
                if (rumbleAmountLeft > 0)
                {
                    rumbleAmountLeft -= .03f;
                }
                else
                {
                    rumbleAmountLeft = 0f;
                }

                if (rumbleAmountRight > 0)
                {
                    rumbleAmountRight -= .03f;
                }
                else
                {
                    rumbleAmountRight = 0f;
                }

                // The slider GUI fades by 1% per update. With random frequency off it fades toward
                // 0; with it on it stops at 0.1, so the slider stays faintly visible while it
                // moves on its own.
                if ((int)menuFrequencyFloat == 0)
                {
                    if (sliderBrightness > 0)
                    {
                        sliderBrightness = sliderBrightness * 0.99f;
                    }
                    else
                    {
                        sliderBrightness = 0;
                    }
                }
                else
                {
                    if (sliderBrightness > .1f)
                    {
                        sliderBrightness = sliderBrightness * 0.99f;
                    }
                    else
                    {
                        sliderBrightness = .1f;
                    }
                }

                if (bgLabelFade > 0)
                {
                    // Shrinks by 0.5% per update, so the label's alpha halves about every 138
                    // updates (0.7 s) after a backdrop change.
                    bgLabelFade = bgLabelFade * 0.995f;
                }
                else
                {
                    bgLabelFade = 0f;
                }

                // ElapsedGameTime.Milliseconds times 0.005 is the physics step; a 5 ms frame
                // advances the world by 0.025.
                PhysicsSimulator.Update(gameTime.ElapsedGameTime.Milliseconds * 0.005f);
            }

            // Menu input is ignored while the system Guide is shown, so presses meant for the
            // Guide do not also drive the menus.
            if (!Guide.IsVisible)
            {
                // B on the main menu with no overlay open returns to the press-start screen. The
                // pulse restarts at 455, so the text stays solid for about 190 draws before
                // fading.
                if (!isStartScreen && isStartMenu & !showControls & !showHowTo & !showFullVersion)
                {
                    if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                    {
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_8");
                        isStartScreen = true;
                        isStartMenu = false;

                        isFirstFadeOut = true;
                        pressStartLevel = 455;
                        pressStartDir = -1;
                        lastGPS = gps;
                    }
                }

                // Main menu actions. Item numbers are shared by both menus up to 3; items 4 to 6
                // differ between the trial and the full version.
                if (!isStartScreen & isStartMenu)
                {
                    // Start The Show: closes both menus, turns the GUI and rumble on, and starts
                    // with a launch level of zero, so nothing fires automatically until a trigger
                    // raises it.
                    if (startMenuSelection == 1 && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                    {
                        Cue cueStop = soundBank.GetCue("menu_select_4");
                        if (cueStop.IsPlaying)
                        {
                            cueStop.Stop(AudioStopOptions.Immediate);
                        }
                            
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_4");
                        isStartScreen = false;
                        isStartMenu = false;
                        isGUIOn = true;

                        fireworksAdjustment = 0;
                        numberOfFireworks = 0;
                        menuSelection = 1;
                        menuSelectionFloat = 1f;
                        isRumbleOn = true;
                        menuRumbleFloat = 1f;
                        lastGPS = gps;

                        // In the trial, the locked crowd and rumble settings are forced off again
                        // as the show starts.
                        if (Guide.IsTrialMode)
                        {
                            isCrowdOn = false;
                            crowdVolume = 0f;
                            lastCrowdInt = 0;
                            catCrowd.SetVolume(0f);
                            isRumbleOn = false;
                            menuRumbleFloat = 0f;
                        }
                    }

                    // Item 2 toggles the controls overlay: A opens it and B closes it while the
                    // cursor stays on this item.
                    if (startMenuSelection == 2)
                    {
                        if (showControls && gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                        {
                            showControls = false;
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_8");
                        }

                        if (!showControls && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            showControls = true;
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_4");
                        }
                    }
                    // Item 3 opens and closes the how-to overlay the same way.
                    if (startMenuSelection == 3)
                    {
                        if (showHowTo && gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                        {
                            showHowTo = false;
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_8");
                        }

                        if (!showHowTo && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_4");
                            showHowTo = true;
                        }
                    }
                    // Trial item 4 opens the full-version overlay; while that overlay is open, B
                    // closes it and X closes it and starts the purchase flow.
                    if (isTrial)
                    {
                        if (startMenuSelection == 4)
                        {
                        if (showFullVersion)
                        {

                            if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                            {
                                showFullVersion = false;
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_8");
                            }
                            if (gps.IsButtonDown(Buttons.X) && lastGPS.IsButtonUp(Buttons.X))
                            {
                                showFullVersion = false;
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_8");

                                // Purchase flow: if no profile is signed in on the controlling
                                // pad, the sign-in screen is requested, and the profile is looked
                                // up again. A profile signed in to Live opens the marketplace; a
                                // local-only profile gets an error message box.
                                SignedInGamer signedInGamer = Gamer.SignedInGamers[playerIndex];
                                if (signedInGamer == null)
                                {
                                    Guide.ShowSignIn(1, false);
                                }

                                signedInGamer = Gamer.SignedInGamers[playerIndex];

                                if (signedInGamer != null && signedInGamer.IsSignedInToLive)
                                {
                                    Guide.ShowMarketplace(playerIndex);
                                }

                                if (signedInGamer != null && !signedInGamer.IsSignedInToLive)
                                {
                                    PlayerIndex requestingPlayer = playerIndex;
                                    String title = "XBOX Live Account Required!";
                                    String message = "Sorry, you must sign in with an XBOX Live account to purchase the game.  Please sign out and select a different account.";
                                    String[] buttons = { "Ok" };
                                    Guide.BeginShowMessageBox(requestingPlayer, title, message, buttons, 0, MessageBoxIcon.Error, confirmError, null);
                                }
                                
                            }
                        }

                        if (!showFullVersion && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_4");
                            showFullVersion = true;
                        }
                        }

                    // Trial item 5, Buy Now!, runs the same purchase flow directly.
                    if (startMenuSelection == 5 && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                    {
                        SignedInGamer signedInGamer = Gamer.SignedInGamers[playerIndex];
                        if (signedInGamer == null)
                        {
                            Guide.ShowSignIn(1, false);
                        }

                        signedInGamer = Gamer.SignedInGamers[playerIndex];

                        if (signedInGamer != null && signedInGamer.IsSignedInToLive)
                        {
                            Guide.ShowMarketplace(playerIndex);
                        }

                        if (signedInGamer != null && !signedInGamer.IsSignedInToLive)
                        {
                            PlayerIndex requestingPlayer = playerIndex;
                            String title = "XBOX Live Account Required!";
                            String message = "Sorry, you must sign in with an XBOX Live account to purchase the game.  Please sign out and select a different account.";
                            String[] buttons = { "Ok" };
                            Guide.BeginShowMessageBox(requestingPlayer, title, message, buttons, 0, MessageBoxIcon.Error, confirmError, null);
                        }
                    }
                    // Trial item 6 exits the game after stopping vibration.
                    if (startMenuSelection == 6 && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                    {
                        GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                        this.Exit();
                    }
                    }
                    // In the full version, item 4 is Exit Game.
                    if (!isTrial && startMenuSelection == 4 && gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                    {
                        GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                        this.Exit();
                    }
                }
            }

            // Press-start screen: every pad is polled, and the first one with a fresh Start or A
            // press opens the main menu and becomes the controlling pad.
            if (isStartScreen && !isStartMenu)
            {
                counter = 0;
                for (PlayerIndex p = PlayerIndex.One; p <= PlayerIndex.Four; p++)
                {
                    // gps is overwritten with each pad's state in turn, so afterwards it holds the
                    // pad that pressed, or pad Four if none did; Update then stores it as lastGPS.
                    gps = GamePad.GetState(p);
                    if (gps.IsButtonDown(Buttons.Start) && lgps[counter].IsButtonUp(Buttons.Start) || 
                        gps.IsButtonDown(Buttons.A) && lgps[counter].IsButtonUp(Buttons.A))
                    {

                        playerIndex = p;

                        // Before playing the menu confirm cue, a cue of the same name from the
                        // bank is checked and stopped if it is playing.
                        Cue cueStop = soundBank.GetCue("menu_select_4");
                        if (cueStop.IsPlaying)
                        {
                            cueStop.Stop(AudioStopOptions.Immediate);
                        }

                        // The main menu always opens with its cursor on the first item.
                        startMenuSelection = 1;
                        startMenuSelectionFloat = 1f;

                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_4");
                        isStartScreen = false;
                        isStartMenu = true;

                        lastGPS = gps;

                        // Storing the state before breaking stops this press from counting again
                        // on the next poll of this pad.
                        lgps[counter] = gps;
                        break;
                    }
                    // A fresh Back press on any pad exits the game from the press-start screen.
                    if (gps.IsButtonDown(Buttons.Back) && lgps[counter].IsButtonUp(Buttons.Back))
                    {
                        this.Exit();
                    }

                    // Full version only: clicking both sticks together on the start screen marks a
                    // mega shell, at most once every 10 seconds. It uses the first dead shell
                    // among slots 0 to 6, and the relaunch branch fires it on the next update.
                    if (!isTrial && gps.IsButtonDown(Buttons.LeftStick) && gps.IsButtonDown(Buttons.RightStick) && gameTime.TotalRealTime - lastMegaTime > new System.TimeSpan(0, 0, 0, 0, timeBetweenMegas))
                    {
                        for (int x = 0; x <= 6; x++)
                        {
                            if (shells[x].ShellDead)
                            {
                                shells[x].ShellDeadTime = gameTime.TotalRealTime;
                                shells[x].NextShellTime = shells[x].ShellDeadTime + new TimeSpan(0, 0, 0, 0, 1);
                                shells[x].IsUserShell = true;
                                shells[x].IsMegaShell = true;
                                lastMegaTime = gameTime.TotalRealTime;
                                break;
                            }
                        }
                    }

                    lgps[counter] = gps;
                    counter++;
                }
            }

            if (!isStartScreen && !isStartMenu)
            {
                // Vibration is stopped while paused, but only when both rumble levels are
                // non-zero.
                if (isPaused && rumbleAmountLeft !=0 && rumbleAmountRight != 0)
                {
                    GamePad.SetVibration(playerIndex, 0.0f, 0.0f);
                }

                // Start toggles pause. Pausing plays the open cue; resuming plays the close cue,
                // stops the mortar preview, pauses the crowd preview and closes the controls
                // overlay.
                if (gps.IsButtonDown(Buttons.Start) && lastGPS.IsButtonUp(Buttons.Start))
                {
                    isPaused = !isPaused;
                    if (isPaused)
                    {
                        Cue cueStop = soundBank.GetCue("menu_select_4");
                        if (cueStop.IsPlaying)
                        {
                            cueStop.Stop(AudioStopOptions.Immediate);
                        }
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_4");
                    }
                    else
                    {
                        Cue cueStop = soundBank.GetCue("menu_select_8");
                        if (cueStop.IsPlaying)
                        {
                            cueStop.Stop(AudioStopOptions.Immediate);
                        }
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_8");

                        if (cueMortarMenu.IsPlaying)
                        {
                            cueMortarMenu.Stop(AudioStopOptions.Immediate);
                        }

                        if (cueCrowdMenu.IsPlaying)
                        {
                            cueCrowdMenu.Pause();
                        }

                        showControls = false;

                    }
                }

                if (!isPaused)
                {
                    // Because && binds tighter than ||, holding the left trigger always brightens
                    // the slider; the right trigger brightens it only while it is at or below 1.
                    // The next check then sets it to 1 whenever the left trigger is held, or when
                    // the right trigger is held above 1.
                    if (gps.IsButtonDown(Buttons.LeftTrigger) || gps.IsButtonDown(Buttons.RightTrigger) && sliderBrightness <= 1)
                    {
                        sliderBrightness += .02f;
                    }

                    if (gps.IsButtonDown(Buttons.LeftTrigger) || gps.IsButtonDown(Buttons.RightTrigger) && sliderBrightness > 1)
                    {
                        sliderBrightness = 1f;
                    }

                    // The right trigger raises the level by 0.2 times its pressure per update. The
                    // trial stops adding once the level reaches 6, so one step can overshoot
                    // slightly: 5.9 + 0.2 = 6.1, which is still a count of 6.
                    if (isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.RightTrigger))
                        {
                            if (fireworksAdjustment < 6f)
                            {
                                fireworksAdjustment += (gps.Triggers.Right * .2f);
                                numberOfFireworks = (int)fireworksAdjustment;
                            }
                        }
                    }
                    else
                    {
                        // The full version allows up to 50 the same way, for example 49.9 + 0.2 =
                        // 50.1, a count of 50.
                        if (gps.IsButtonDown(Buttons.RightTrigger))
                        {
                            if (fireworksAdjustment < 50f)
                            {
                                fireworksAdjustment += (gps.Triggers.Right * .2f);
                                numberOfFireworks = (int)fireworksAdjustment;
                            }
                        }
                    }
                    // The left trigger lowers the level by 0.2 times its pressure per update. On
                    // the update it hits bottom, the level is set to 0 and, with the crowd on, a
                    // cue plays from the crowd.
                    if (gps.IsButtonDown(Buttons.LeftTrigger))
                    {
                        if (fireworksAdjustment > 0f)
                        {
                            fireworksAdjustment -= (gps.Triggers.Left * .2f);
                            if (fireworksAdjustment < 0f)
                            {
                                fireworksAdjustment = 0f;
                                if (isCrowdOn)
                                {
                                    soundBank.PlayCue("crowdMore");
                                }
                            }
                            numberOfFireworks = (int)fireworksAdjustment;
                        }
                    }
                }
            }

            if (!Guide.IsVisible)
            {

                // B closes the controls overlay over the pause menu. Setting lastGPS here keeps
                // the same B press from also closing the pause menu further down in this update.
                if (isPaused && showControls)
                {
                    if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                    {
                        showControls = false;
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_8");
                        lastGPS = gps;
                    }
                }

                // B closes the how-to overlay the same way, again without also closing the pause
                // menu.
                if (isPaused && showHowTo)
                {
                    if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B))
                    {
                        showHowTo = false;
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_8");
                        lastGPS = gps;
                    }
                }

                // Pause-menu input, only while no overlay is open. Each stepper jumps one whole
                // step on the first update of a D-pad press, then creeps at a fixed rate while
                // held; releasing the D-pad makes the next press jump again.
                if (isPaused&&!showControls&&!showHowTo)
                {
                    // Vibration item, locked in the trial. It wraps between 0 (off) and 1 (on).
                    if (menuSelection == 1 && !isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstRumbleChange)
                            {
                                // First right press: the whole part plus one, so 1 becomes 2,
                                // which is past 1.9 and wraps to 0 (off); 0 becomes 1 (on).
                                menuRumbleFloat = (int)menuRumbleFloat + 1;
                                if (menuRumbleFloat > 1.9f)
                                {
                                    menuRumbleFloat = 0;
                                }
                                isFirstRumbleChange = false;
                            }
                            else
                            {
                                // Held: +0.025 per update, so one whole step takes 40 updates,
                                // about 0.2 s at the 5 ms step.
                                menuRumbleFloat += .025f;
                                if (menuRumbleFloat > 1.9f)
                                {
                                    menuRumbleFloat = 0;
                                }
                            }
                            if ((int)menuRumbleFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5_long");
                            }
                            lastInt = (int)menuRumbleFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstRumbleChange = true;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstRumbleChange)
                            {
                                // First left press: the whole part minus one plus 0.9, so 1
                                // becomes 0.9 (off), and 0 becomes -0.1, which wraps to 1.9 (on).
                                menuRumbleFloat = (int)menuRumbleFloat - 1 + .9f;
                                if (menuRumbleFloat < 0)
                                {
                                    menuRumbleFloat = 1.9f;
                                }
                                isFirstRumbleChange = false;
                            }
                            else
                            {
                                menuRumbleFloat -= .025f;
                                if (menuRumbleFloat < 0)
                                {
                                    menuRumbleFloat = 1.9f;
                                }
                            }
                            if ((int)menuRumbleFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5_long");
                            }
                            lastInt = (int)menuRumbleFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstRumbleChange = true;
                        }

                        // The setting follows the whole part on every update while this item is
                        // selected.
                        if ((int)menuRumbleFloat == 1)
                        {
                            isRumbleOn = true;
                        }
                        else
                        {
                            isRumbleOn = false;
                        }
                    }
                    // Fireworks volume item: the first press only moves the value. The category
                    // volumes are set during the held phase, when the whole percentage changes.
                    if (menuSelection == 2)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstFireworksVolumeChange)
                            {
                                // The first right press adds one whole percent; for example, 100
                                // becomes 101 and is capped at 100.9, which still reads as 100%.
                                fireworksVolume = (int)fireworksVolume + 1;
                                if (fireworksVolume > 100.9f)
                                {
                                    fireworksVolume = 100.9f;
                                }
                                isFirstFireworksVolumeChange = false;
                            }
                            else
                            {
                                // Held: +0.1 per update, so 10 updates per percent, about 50 ms.
                                fireworksVolume += .1f;
                                if (fireworksVolume > 100.9f)
                                {
                                    fireworksVolume = 100.9f;
                                }
                                if ((int)fireworksVolume != lastFireworksInt)
                                {
                                    // The menu category is set along with fireworks, so the move
                                    // sounds play at the volume being chosen.
                                    catMenu.SetVolume(fireworksVolume / 100);
                                    catFireworks.SetVolume(fireworksVolume / 100);
                                }
                                lastFireworksInt = (int)fireworksVolume;
                            }
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstFireworksVolumeChange = true;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstFireworksVolumeChange)
                            {
                                // The first left press lands just under the next lower whole
                                // percent: 50 becomes 49.9, shown as 49.
                                fireworksVolume = (int)fireworksVolume - 1 + .9f;
                                if (fireworksVolume < 0)
                                {
                                    fireworksVolume = 0;
                                }
                                isFirstFireworksVolumeChange = false;
                            }
                            else
                            {
                                fireworksVolume -= .1f;
                                if (fireworksVolume < 0)
                                {
                                    fireworksVolume = 0;
                                }
                                if ((int)fireworksVolume != lastFireworksInt)
                                {
                                    catMenu.SetVolume(fireworksVolume / 100);
                                    catFireworks.SetVolume(fireworksVolume / 100);
                                }
                                lastFireworksInt = (int)fireworksVolume;
                            }
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstFireworksVolumeChange = true;
                        }
                    }
                    // Crowd volume item, locked in the trial. It uses the same stepping, and the
                    // menu and crowd categories follow the new whole percentage.
                    if (menuSelection == 3 && !isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstCrowdVolumeChange)
                            {
                                crowdVolume = (int)crowdVolume + 1;
                                if (crowdVolume > 100.9f)
                                {
                                    crowdVolume = 100.9f;
                                }
                                isFirstCrowdVolumeChange = false;
                            }
                            else
                            {
                                crowdVolume += .1f;
                                if (crowdVolume > 100.9f)
                                {
                                    crowdVolume = 100.9f;
                                }
                                if ((int)crowdVolume != lastCrowdInt)
                                {
                                    catMenu.SetVolume(crowdVolume / 100);
                                    catCrowd.SetVolume(crowdVolume / 100);
                                }
                                lastCrowdInt = (int)crowdVolume;
                            }
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstCrowdVolumeChange = true;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstCrowdVolumeChange)
                            {
                                crowdVolume = (int)crowdVolume - 1 + .9f;
                                if (crowdVolume < 0)
                                {
                                    crowdVolume = 0;
                                }
                                isFirstCrowdVolumeChange = false;
                            }
                            else
                            {
                                crowdVolume -= .1f;
                                if (crowdVolume < 0)
                                {
                                    crowdVolume = 0;
                                }
                                if ((int)crowdVolume != lastCrowdInt)
                                {
                                    catMenu.SetVolume(crowdVolume / 100);
                                    catCrowd.SetVolume(crowdVolume / 100);
                                }
                                lastCrowdInt = (int)crowdVolume;
                            }
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstCrowdVolumeChange = true;
                        }
                    }
                    // Background flash item: same 0 to 100.9 stepping as the volumes, with a move
                    // sound on each whole change. Reaching 0 turns the flash off entirely.
                    if (menuSelection == 4)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstBackFlashChange)
                            {
                                backFlashFloat = (int)backFlashFloat + 1;
                                if (backFlashFloat > 100.9f)
                                {
                                    backFlashFloat = 100.9f;
                                }
                                isFirstBackFlashChange = false;
                            }
                            else
                            {
                                backFlashFloat += .1f;
                                if (backFlashFloat > 100.9f)
                                {
                                    backFlashFloat = 100.9f;
                                }
                            }

                            if ((int)backFlashFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5");
                            }
                            lastInt = (int)backFlashFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstBackFlashChange = true;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstBackFlashChange)
                            {
                                backFlashFloat = (int)backFlashFloat - 1 + .9f;
                                if (backFlashFloat < 0)
                                {
                                    backFlashFloat = 0;
                                }
                                isFirstBackFlashChange = false;
                            }
                            else
                            {
                                backFlashFloat -= .1f;
                                if (backFlashFloat < 0)
                                {
                                    backFlashFloat = 0;
                                }
                            }

                            if ((int)backFlashFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5");
                            }
                            lastInt = (int)backFlashFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstBackFlashChange = true;
                        }

                        if ((int)backFlashFloat == 0)
                        {
                            isBackFlash = false;
                        }
                        else
                        {
                            isBackFlash = true;
                        }
                    }
                    // Launch frequency item, locked in the trial. Its values 0 to 3 wrap in both
                    // directions: stepping right from 3 gives 0, and stepping left from 0 gives 3.
                    if (menuSelection == 5 && !isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstFrequencyChange)
                            {
                                menuFrequencyFloat = (int)menuFrequencyFloat + 1;
                                if (menuFrequencyFloat > 3.9f)
                                {
                                    menuFrequencyFloat = 0;
                                }
                                isFirstFrequencyChange = false;
                            }
                            else
                            {
                                menuFrequencyFloat += .025f;
                                if (menuFrequencyFloat > 3.9f)
                                {
                                    menuFrequencyFloat = 0;
                                }
                            }
                            if ((int)menuFrequencyFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5_long");
                            }
                            lastInt = (int)menuFrequencyFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstFrequencyChange = true;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstFrequencyChange)
                            {
                                menuFrequencyFloat = (int)menuFrequencyFloat - 1 + .9f;
                                if (menuFrequencyFloat < 0)
                                {
                                    menuFrequencyFloat = 3.9f;
                                }
                                isFirstFrequencyChange = false;
                            }
                            else
                            {
                                menuFrequencyFloat -= .025f;
                                if (menuFrequencyFloat < 0)
                                {
                                    menuFrequencyFloat = 3.9f;
                                }
                            }
                            if ((int)menuFrequencyFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5_long");
                            }
                            lastInt = (int)menuFrequencyFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstFrequencyChange = true;
                        }
                    }
                    // Backdrop interval item, locked in the trial. It stays within 0 to 300
                    // seconds without wrapping; held, it moves 0.2 per update, about 40 seconds
                    // per second. The move cue plays on every update the D-pad is held.
                    if (menuSelection == 6 && !isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstBackgroundChange)
                            {
                                menuBackgroundFloat = (int)menuBackgroundFloat + 1;
                                if (menuBackgroundFloat > 300.9f)
                                {
                                    menuBackgroundFloat = 300.9f;
                                }
                                isFirstBackgroundChange = false;
                            }
                            else
                            {
                                menuBackgroundFloat += .2f;
                                if (menuBackgroundFloat > 300.9f)
                                {
                                    menuBackgroundFloat = 300.9f;
                                }
                            }

                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_move_5");
                            // Each edit and each release restarts the countdown from the new whole
                            // interval, so a change never fires sooner than the interval just
                            // chosen.
                            TimeTillBGChange = (int)menuBackgroundFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstBackgroundChange = true;
                            TimeTillBGChange = (int)menuBackgroundFloat;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstBackgroundChange)
                            {
                                menuBackgroundFloat = (int)menuBackgroundFloat - 1 + .9f;
                                if (menuBackgroundFloat < 0)
                                {
                                    menuBackgroundFloat = 0;
                                }
                                isFirstBackgroundChange = false;
                            }
                            else
                            {
                                menuBackgroundFloat -= .2f;
                                if (menuBackgroundFloat < 0)
                                {
                                    menuBackgroundFloat = 0;
                                }
                            }

                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_move_5");
                            TimeTillBGChange = (int)menuBackgroundFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstBackgroundChange = true;
                            TimeTillBGChange = (int)menuBackgroundFloat;
                        }
                    }

                    // GUI item, locked in the trial. It wraps between 0 (off) and 1 (on) like the
                    // vibration item, and isGUIOn follows the whole part.
                    if (menuSelection == 7 && !isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.DPadRight))
                        {
                            if (isFirstGUIChange)
                            {
                                menuGUIFloat = (int)menuGUIFloat + 1;
                                if (menuGUIFloat > 1.9f)
                                {
                                    menuGUIFloat = 0;
                                }
                                isFirstGUIChange = false;
                            }
                            else
                            {
                                menuGUIFloat += .025f;
                                if (menuGUIFloat > 1.9f)
                                {
                                    menuGUIFloat = 0;
                                }
                            }
                            if ((int)menuGUIFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5_long");
                            }
                            lastInt = (int)menuGUIFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadRight) && lastGPS.IsButtonDown(Buttons.DPadRight))
                        {
                            isFirstGUIChange = true;
                        }
                        if (gps.IsButtonDown(Buttons.DPadLeft))
                        {
                            if (isFirstGUIChange)
                            {
                                menuGUIFloat = (int)menuGUIFloat - 1 + .9f;
                                if (menuGUIFloat < 0)
                                {
                                    menuGUIFloat = 1.9f;
                                }
                                isFirstGUIChange = false;
                            }
                            else
                            {
                                menuGUIFloat -= .025f;
                                if (menuGUIFloat < 0)
                                {
                                    menuGUIFloat = 1.9f;
                                }
                            }
                            if ((int)menuGUIFloat != lastInt)
                            {
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_move_5_long");
                            }
                            lastInt = (int)menuGUIFloat;
                        }
                        if (gps.IsButtonUp(Buttons.DPadLeft) && lastGPS.IsButtonDown(Buttons.DPadLeft))
                        {
                            isFirstGUIChange = true;
                        }

                        if ((int)menuGUIFloat == 1)
                        {
                            isGUIOn = true;
                        }
                        else
                        {
                            isGUIOn = false;
                        }
                    }

                    // Items 8 and 9 open the controls and how-to overlays with A; B then closes
                    // them in the blocks above.
                    if (menuSelection == 8)
                    {
                        if (gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            showControls = true;
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_4");
                        }
                    }

                    if (menuSelection == 9)
                    {
                        if (gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            showHowTo = true;
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_4");
                        }
                    }

                    // Resume Game unpauses and closes the controls overlay.
                    if (menuSelection == 10)
                    {
                        if (gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            isPaused = false;
                            showControls = false;
                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_8");
                        }
                    }

                    // End The Show returns to the main menu over a running show: rumble and the
                    // GUI go off, the launch level goes back to 6, and the menu cursor resets to
                    // the first item.
                    if (menuSelection == 11)
                    {
                        if (gps.IsButtonDown(Buttons.A) && lastGPS.IsButtonUp(Buttons.A))
                        {
                            isStartScreen = false;

                            isRumbleOn = false;
                            isGUIOn = false;
                            fireworksAdjustment = 6;
                            numberOfFireworks = 6;

                            Cue cueStop = soundBank.GetCue("menu_select_4");
                            if (cueStop.IsPlaying)
                            {
                                cueStop.Stop(AudioStopOptions.Immediate);
                            }

                            startMenuSelection = 1;
                            startMenuSelectionFloat = 1f;

                            catMenu.SetVolume(1f);
                            soundBank.PlayCue("menu_select_4");
                            isPaused = false;
                            isStartMenu = true;
                        }
                    }

                    // Cursor down: the first press moves one whole item; held, it moves 0.025 per
                    // update, one item every 40 updates. Going past item 11 wraps to 1.
                    if (gps.IsButtonDown(Buttons.DPadDown))
                    {
                        if (isFirstChange)
                        {
                            menuSelectionFloat = (int)menuSelectionFloat + 1;
                            menuSelection = (int)menuSelectionFloat;
                            if (menuSelectionFloat > 11.9f)
                            {
                                menuSelection = 1;
                                menuSelectionFloat = 1f;
                            }
                            isFirstChange = false;
                        }
                        else
                        {
                            menuSelectionFloat += .025f;
                            menuSelection = (int)menuSelectionFloat;
                            if (menuSelectionFloat > 11.9f)
                            {
                                menuSelection = 1;
                                menuSelectionFloat = 1f;
                            }
                            if (menuSelection != lastInt)
                            {
                                Cue cueStop = soundBank.GetCue("menu_select_4");
                                if (cueStop.IsPlaying)
                                {
                                    cueStop.Stop(AudioStopOptions.Immediate);
                                }
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_4");
                            }
                            lastInt = menuSelection;
                        }
                    }
                    if (gps.IsButtonUp(Buttons.DPadDown) && lastGPS.IsButtonDown(Buttons.DPadDown))
                    {
                        isFirstChange = true;
                    }

                    // Cursor up: the first press lands on the next lower item with a 0.9 fraction;
                    // from item 1 that is 0.9, which wraps to 11.9, item 11.
                    if (gps.IsButtonDown(Buttons.DPadUp))
                    {
                        if (isFirstChange)
                        {
                            menuSelectionFloat = (int)menuSelectionFloat - 1 + .9f;
                            menuSelection = (int)menuSelectionFloat;
                            if (menuSelectionFloat < 1f)
                            {
                                menuSelection = 11;
                                menuSelectionFloat = 11.9f;
                            }
                            isFirstChange = false;
                        }
                        else
                        {
                            menuSelectionFloat -= .025f;
                            menuSelection = (int)menuSelectionFloat;
                            if (menuSelectionFloat < 1f)
                            {
                                menuSelection = 11;
                                menuSelectionFloat = 11.9f;
                            }
                            if (menuSelection != lastInt)
                            {
                                Cue cueStop = soundBank.GetCue("menu_select_4");
                                if (cueStop.IsPlaying)
                                {
                                    cueStop.Stop(AudioStopOptions.Immediate);
                                }
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_4");
                            }
                            lastInt = menuSelection;
                        }
                    }

                    // The mortar loop plays while the fireworks volume item is selected, as an
                    // audible preview of that volume.
                    if (menuSelection == 2 && !cueMortarMenu.IsPlaying)
                    {
                        cueMortarMenu = soundBank.GetCue("MortarMenu");
                        cueMortarMenu.Play();
                    }

                    // Once the fireworks percentage has changed and the cursor has left item 2,
                    // the mortar preview is cut off.
                    if ((int)fireworksVolume != lastFireworksInt && menuSelection != 2)
                    {
                        if (cueMortarMenu.IsPlaying)
                        {
                            cueMortarMenu.Stop(AudioStopOptions.Immediate);
                        }
                    }

                    // The crowd preview plays, or resumes if paused, while item 3 is selected, and
                    // pauses when the cursor moves elsewhere.
                    if (menuSelection == 3 && !cueCrowdMenu.IsPlaying)
                    {
                        cueCrowdMenu.Play();
                    }

                    if (menuSelection == 3 && cueCrowdMenu.IsPlaying)
                    {
                        cueCrowdMenu.Resume();
                    }

                    if (menuSelection != 3 && cueCrowdMenu.IsPlaying)
                    {
                        cueCrowdMenu.Pause();
                    }

                    if (gps.IsButtonUp(Buttons.DPadUp) && lastGPS.IsButtonDown(Buttons.DPadUp))
                    {
                        isFirstChange = true;
                    }

                    // In the trial, X in the pause menu runs the same purchase flow as the main
                    // menu.
                    if (isTrial)
                    {
                        if (gps.IsButtonDown(Buttons.X) && lastGPS.IsButtonUp(Buttons.X))
                        {
                            SignedInGamer signedInGamer = Gamer.SignedInGamers[playerIndex];
                            if (signedInGamer == null)
                            {
                                Guide.ShowSignIn(1, false);
                            }

                            signedInGamer = Gamer.SignedInGamers[playerIndex];

                            if (signedInGamer != null && signedInGamer.IsSignedInToLive)
                            {
                                Guide.ShowMarketplace(playerIndex);
                            }

                            if (signedInGamer != null && !signedInGamer.IsSignedInToLive)
                            {
                                PlayerIndex requestingPlayer = playerIndex;
                                String title = "XBOX Live Account Required!";
                                String message = "Sorry, you must sign in with an XBOX Live account to purchase the game.  Please sign out and select a different account.";
                                String[] buttons = { "Ok" };
                                Guide.BeginShowMessageBox(requestingPlayer, title, message, buttons, 0, MessageBoxIcon.Error, confirmError, null);
                            }
                        }
                    }
                    // Dismisses pause menu
                    if (gps.IsButtonDown(Buttons.B) && lastGPS.IsButtonUp(Buttons.B) && isPaused && !showControls && !showHowTo)
                    {
                        isPaused = false;
                        showControls = false;
                        catMenu.SetVolume(1f);
                        soundBank.PlayCue("menu_select_8");
                    }
                }
            }

            // Main menu cursor, ignored while the Guide is shown.
            if (!Guide.IsVisible)
            {
                // Trial menu: six items. The first press jumps a whole item, held movement is
                // 0.025 per update, and the cursor wraps 6.9 to 1 and below 1 to 6.
                if (isTrial && !isStartScreen && isStartMenu & !showControls & !showHowTo & !showFullVersion)
                {
                    if (gps.IsButtonDown(Buttons.DPadDown))
                    {
                        if (isFirstStartMenuChange)
                        {
                            startMenuSelectionFloat = (int)startMenuSelectionFloat + 1;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat > 6.9f)
                            {
                                startMenuSelection = 1;
                                startMenuSelectionFloat = 1f;
                            }
                            isFirstStartMenuChange = false;
                        }
                        else
                        {
                            startMenuSelectionFloat += .025f;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat > 6.9f)
                            {
                                startMenuSelection = 1;
                                startMenuSelectionFloat = 1f;
                            }
                            if (startMenuSelection != lastInt)
                            {
                                Cue cueStop = soundBank.GetCue("menu_select_4");
                                if (cueStop.IsPlaying)
                                {
                                    cueStop.Stop(AudioStopOptions.Immediate);
                                }
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_4");
                            }
                            lastInt = startMenuSelection;
                        }
                    }
                    if (gps.IsButtonUp(Buttons.DPadDown) && lastGPS.IsButtonDown(Buttons.DPadDown))
                    {
                        isFirstStartMenuChange = true;
                    }

                    if (gps.IsButtonDown(Buttons.DPadUp))
                    {
                        if (isFirstStartMenuChange)
                        {
                            startMenuSelectionFloat = (int)startMenuSelectionFloat - 1 + .9f;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat < 1f)
                            {
                                startMenuSelection = 6;
                                startMenuSelectionFloat = 6.9f;
                            }
                            isFirstStartMenuChange = false;
                        }
                        else
                        {
                            startMenuSelectionFloat -= .025f;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat < 1f)
                            {
                                startMenuSelection = 6;
                                startMenuSelectionFloat = 6.9f;
                            }
                            if (startMenuSelection != lastInt)
                            {
                                Cue cueStop = soundBank.GetCue("menu_select_4");
                                if (cueStop.IsPlaying)
                                {
                                    cueStop.Stop(AudioStopOptions.Immediate);
                                }
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_4");
                            }
                            lastInt = startMenuSelection;
                        }
                    }
                    if (gps.IsButtonUp(Buttons.DPadUp) && lastGPS.IsButtonDown(Buttons.DPadUp))
                    {
                        isFirstStartMenuChange = true;
                    }
                }
                // Full-version menu: four items with the same stepping, wrapping past 4.9 to 1 and
                // below 1 to 4. It does not check showFullVersion, which only the trial opens.
                if (!isTrial && !isStartScreen && isStartMenu & !showControls & !showHowTo)
                {
                    if (gps.IsButtonDown(Buttons.DPadDown))
                    {
                        if (isFirstStartMenuChange)
                        {
                            startMenuSelectionFloat = (int)startMenuSelectionFloat + 1;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat > 4.9f)
                            {
                                startMenuSelection = 1;
                                startMenuSelectionFloat = 1f;
                            }
                            isFirstStartMenuChange = false;
                        }
                        else
                        {
                            startMenuSelectionFloat += .025f;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat > 4.9f)
                            {
                                startMenuSelection = 1;
                                startMenuSelectionFloat = 1f;
                            }
                            if (startMenuSelection != lastInt)
                            {
                                Cue cueStop = soundBank.GetCue("menu_select_4");
                                if (cueStop.IsPlaying)
                                {
                                    cueStop.Stop(AudioStopOptions.Immediate);
                                }
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_4");
                            }
                            lastInt = startMenuSelection;
                        }
                    }
                    if (gps.IsButtonUp(Buttons.DPadDown) && lastGPS.IsButtonDown(Buttons.DPadDown))
                    {
                        isFirstStartMenuChange = true;
                    }

                    if (gps.IsButtonDown(Buttons.DPadUp))
                    {
                        if (isFirstStartMenuChange)
                        {
                            startMenuSelectionFloat = (int)startMenuSelectionFloat - 1 + .9f;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat < 1f)
                            {
                                startMenuSelection = 4;
                                startMenuSelectionFloat = 4.9f;
                            }
                            isFirstStartMenuChange = false;
                        }
                        else
                        {
                            startMenuSelectionFloat -= .025f;
                            startMenuSelection = (int)startMenuSelectionFloat;
                            if (startMenuSelectionFloat < 1f)
                            {
                                startMenuSelection = 4;
                                startMenuSelectionFloat = 4.9f;
                            }
                            if (startMenuSelection != lastInt)
                            {
                                Cue cueStop = soundBank.GetCue("menu_select_4");
                                if (cueStop.IsPlaying)
                                {
                                    cueStop.Stop(AudioStopOptions.Immediate);
                                }
                                catMenu.SetVolume(1f);
                                soundBank.PlayCue("menu_select_4");
                            }
                            lastInt = startMenuSelection;
                        }
                    }
                    if (gps.IsButtonUp(Buttons.DPadUp) && lastGPS.IsButtonDown(Buttons.DPadUp))
                    {
                        isFirstStartMenuChange = true;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the show in three batches: an additive batch for the backdrop and shell flares, an
        /// alpha-blended batch for the slider backing, and an additive batch for the GUI, backdrop
        /// label and aim arrow.
        /// </summary>
        protected void DrawRandomShow(GameTime gametime)
        {
            spriteBatch.Begin(SpriteBlendMode.Additive);

            if (isBackFlash)
            {
                // With the flash on, the backdrop's alpha is brightness plus rumbleAmountLeft *
                // 20, clamped to 0–255; for example 150 + 4 * 20 = 230, so bursts briefly light
                // the scene.
                spriteBatch.Draw(bg1, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color((byte)255, (byte)255, (byte)255, (byte)MathHelper.Clamp(bgBrightness + rumbleAmountLeft * 20, 0, 255)));
            }
            else
            {
                spriteBatch.Draw(bg1, new Rectangle(GraphicsDevice.Viewport.X, GraphicsDevice.Viewport.Y, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height), new Color((byte)255, (byte)255, (byte)255, (byte)MathHelper.Clamp(bgBrightness, 0, 255)));
            }

            // Each live shell is drawn as a flare scaled by 0.05 * ShellPow1 / 120, so power 120
            // gives 0.05 and power 60 gives 0.025. A random alpha of 200 to 255, rerolled every
            // frame, makes it flicker.
            for (int x = 0; x <= 49; x++)
            {
                if (!shells[x].ShellDead)
                {
                    spriteBatch.Draw(flare3, shells[x].ShellBody.Position, null, new Color((byte)255, (byte)255, (byte)255, (byte)RandomBetween(200, 255))
                        , 0f, flareO, .05f * shells[x].ShellPow1 / 120, SpriteEffects.None, 0f);
                }
            }

            spriteBatch.End();

            // The slider backing is drawn with alpha blending at half the slider brightness, so it
            // darkens the scene behind the GUI; the rest of the GUI is drawn additively.
            spriteBatch.Begin(SpriteBlendMode.AlphaBlend);

            if (isGUIOn)
            {
                spriteBatch.Draw(sliderBG, new Rectangle(GraphicsDevice.Viewport.Width / 2 - 475, 609, 950, 75), new Color(255, 255, 255, sliderBrightness / 2));
            }
            
            spriteBatch.End();

            spriteBatch.Begin(SpriteBlendMode.Additive);

            if (isGUIOn)
            {
                spriteBatch.DrawString(font4, "L   A   U   N   C   H    F   R   E   Q   U   E   N   C   Y", new Vector2(graphics.PreferredBackBufferWidth / 2 - font4.MeasureString("L   A   U   N   C   H    F   R   E   Q   U   E   N   C   Y").X / 2, 614), new Color(255, 255, 255, sliderBrightness));
            }

            // The trial draws its own slider art; both versions are placed at the same point with
            // the slider's origin.
            if (isTrial)
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(sliderTrial, new Vector2(
                   1280 / 2, 674), null, new Color(255, 255, 255, sliderBrightness)
                   , 0f, sliderO, 1f, SpriteEffects.None, 0f);
                }
            }
            else
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(slider, new Vector2(
                   1280 / 2, 674), null, new Color(255, 255, 255, sliderBrightness)
                   , 0f, sliderO, 1f, SpriteEffects.None, 0f);
                }
            }

            if (isGUIOn)
            {
                // The ticker's x is fireworksAdjustment * 18 + 190, so level 0 sits at x 190 and
                // level 50 at x 1090, spanning the 900-pixel slider.
                spriteBatch.Draw(ticker, new Vector2(
                    fireworksAdjustment * 18 + 1280 / 2 - 450, 682), null, new Color(255, 255, 255, sliderBrightness)
                   , 0f, tickerO, 1f, SpriteEffects.None, 0f);
            }

            // The five filter buttons sit 80 pixels apart around the centre at y 680. Each is
            // drawn at alpha 180 when its filter is on and 20 when off.
            if (isGreen)
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bA, new Vector2(
                   1280 / 2 - 160, 680), null, new Color(255, 255, 255, 180)
                   , 0f, bAO, .5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bA, new Vector2(
                    1280 / 2 - 160, 680), null, new Color(255, 255, 255, 20)
                    , 0f, bAO, .5f, SpriteEffects.None, 0);
                }
            }
            if (isRed)
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bB, new Vector2(
                   1280 / 2 - 80, 680), null, new Color(255, 255, 255, 180)
                   , 0f, bBO, .5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bB, new Vector2(
                    1280 / 2 - 80, 680), null, new Color(255, 255, 255, 20)
                    , 0f, bBO, .5f, SpriteEffects.None, 0);
                }
            }
            if (isBlue)
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bX, new Vector2(
                   1280 / 2, 680), null, new Color(255, 255, 255, 180)
                   , 0f, bXO, .5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bX, new Vector2(
                    1280 / 2, 680), null, new Color(255, 255, 255, 20)
                    , 0f, bXO, .5f, SpriteEffects.None, 0);
                }
            }
            if (isYellow)
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bY, new Vector2(
                   1280 / 2 + 80, 680), null, new Color(255, 255, 255, 180)
                   , 0f, bYO, .5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bY, new Vector2(
                    1280 / 2 + 80, 680), null, new Color(255, 255, 255, 20)
                    , 0f, bYO, .5f, SpriteEffects.None, 0);
                }
            }
            if (isWhite)
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bRS, new Vector2(
                                  1280 / 2 + 160, 680), null, new Color(255, 255, 255, 180)
                                  , 0f, bRSO, .5f, SpriteEffects.None, 0);
                }
            }
            else
            {
                if (isGUIOn)
                {
                    spriteBatch.Draw(bRS, new Vector2(
                   1280 / 2 + 160, 680), null, new Color(255, 255, 255, 20)
                   , 0f, bRSO, .5f, SpriteEffects.None, 0);
                }
            }

            // The backdrop name is drawn near the top while the label fade is above 0; casting to
            // byte means it goes fully clear once the fade drops below 1.
            if (bgLabelFade > 0 && isGUIOn)
            {
                spriteBatch.DrawString(font4, bgNames[currentBGImage], new Vector2(graphics.PreferredBackBufferWidth / 2 - font4.MeasureString(bgNames[currentBGImage]).X / 2, 50), new Color((byte)255, (byte)255, (byte)255, (byte)bgLabelFade));
            }

            // The aim arrow appears while the right stick is past 0.1. Its angle is atan2(x, |y|),
            // so it always tilts up from the launch point, and it is stretched by 1.4 times the
            // stick's reach.
            if (isGUIOn && gps.ThumbSticks.Right.Length() > .1f)
            {
                spriteBatch.Draw(arrow, new Vector2(
                GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height - 100), null, new Color(255, 255, 255, 25), (float)(Math.Atan2(gps.ThumbSticks.Right.X, Math.Abs(gps.ThumbSticks.Right.Y))), arrowO, gps.ThumbSticks.Right.Length() * 1.4f, SpriteEffects.None, 0);
            }

            spriteBatch.End();

        }
    }
}
