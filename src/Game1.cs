/*
 * Runs a full-screen tile platformer as a state machine keyed on the GameMode byte. Update reads
 * keyboard and mouse, lets MainMenuProcessing switch between menu screens, runs GameProcessing for
 * the level and challenge modes, and ends with ProcessBlackOut, which finishes fades by rebuilding
 * the current map or moving on to the next mode. Draw picks one renderer per mode, and some
 * renderers also advance timers or change the mode. The world is a 100 × 100 grid of 48-pixel
 * tiles kept in flat byte arrays indexed x + y × 100 and filled by GenerateMap, which also resets
 * the per-run counters. Objects and particles live in fixed pools created once and reused through
 * their Active flags, with slot 0 holding the player, and level progress is a single number read
 * by LoadData and written by SaveData.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;



namespace Addict_Game
{
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        // 48 is block size
        const int MapWidth = 100;
        const int MapHeight = 100;
        /// <summary>
        /// Back-buffer size in pixels. The camera centres the player by subtracting half of each,
        /// and GameProcessing clamps the camera at 3776 = 4800 − 1024 and 4032 = 4800 − 768, so the
        /// view never shows past the right or bottom edge of the map.
        /// </summary>
        const int ScreenWidth = 1024;
        const int ScreenHeight = 768;

        /// <summary>
        /// MapTiles values 1 to 11 draw TileArt[value − 1] and 0 means empty, so NumOfTiles must
        /// cover the highest block value in use. MapBGTiles values index the 13 background textures
        /// directly, 0 to 12.
        /// </summary>
        const int NumOfTiles = 11;
        const int NumOfBGTiles = 13;

        /// <summary>
        /// Per-update gravity and speed cap, shared by objects and blood particles. From rest,
        /// VerticalSpeed grows by 0.1 each update, so it passes the 8.3 fall-damage limit after
        /// about 83 updates, and a jump of −4.5 needs about 45 updates to stop rising. The 16 cap
        /// is reached only after about 160 updates of falling.
        /// </summary>
        const float GravityStrength = .1f;
        const float TerminalVelocity = 16.0f;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;

        Texture2D[] TileArt = new Texture2D[NumOfTiles];
        Texture2D[] BGTileArt = new Texture2D[NumOfBGTiles];
        /// <summary>
        /// Sized 80, while LoadGameArt fills indexes 0 to 73. The art indexes set in PlaceObject,
        /// GenerateMap and the HUD all fall in that range, and the highest is 73, used for type 28.
        /// </summary>
        Texture2D[] ObjectArt = new Texture2D[80];
        Texture2D SplashScreen, Banner, Clouds, Lighting, PWhite, PBlack, Cursor, Heart;
        Texture2D Letter1, Letter2, Letter3, Letter4, Letter5, Letter6, Letter7, Letter8, Splatter;
        Texture2D WingsLeft, WingsRight;
        SpriteFont GameFont, GameFont2;

        /// <summary>
        /// Current and previous snapshots make edge detection possible: a press counts once when
        /// the key or button is down now and was up in the last update. Update copies Current into
        /// Previous at its end, so every handler that wants one action per press must run inside
        /// Update, before that copy.
        /// </summary>
        KeyboardState CurrentKeyboardState, PreviousKeyboardState;
        MouseState CurrentMouseState, PreviousMouseState;

        Song MenuMusic, GoodLetter, BadLetter, Level1, Level2, Level3, Level4,
            Level5, Level6, Level7, Level8, Level9, ULevel1, ULevel2;
        SoundEffect Flesh, Shoot, GreedScreech, Shock, ItemGet, FoodGet, Death, Frog, Yell1, Groan1, Ghastly;

        /// <summary>
        /// Three parallel 100 × 100 layers that share the x + y × 100 index. MapTiles holds solid
        /// blocks: 0 is empty, and any other value both draws and collides. MapBGTiles holds a
        /// background texture index for every cell. MapSplatterTiles holds a nonzero flag that
        /// draws the splatter overlay without affecting collision.
        /// </summary>
        byte[] MapTiles = new byte[MapWidth * MapHeight];
        byte[] MapBGTiles = new byte[MapWidth * MapHeight];
        byte[] MapSplatterTiles = new byte[MapWidth * MapHeight];

        /// <summary>
        /// The remaining values are 3 level select, 4 to 12 the nine levels in order, 13 the
        /// ending, 14 the challenge warning, 15 the challenge picker, 16 credits, 17 and 18 the two
        /// challenges, 99 the cleared screen and 100 the stats screen. Update and Draw both test
        /// these ranges, so a new mode must be added to both.
        /// </summary>
        byte GameMode = 0; //0 startup, 1 menu, 2 opening story

        /// <summary>
        /// Fixed pool of 200 objects. Slot 0 is the player and GenerateMap sets it active, so
        /// PlaceObject, which takes the first inactive slot, never reuses it. When every slot is
        /// active, placement requests are dropped without notice.
        /// </summary>
        GameObject[] GameObjects = new GameObject[200];
        /// <summary>
        /// Pool of 1000 particles, reused through their Active flags. Type 0 is a blood drop from
        /// PlaceBloodSpurt and type 1 is a bullet from PlaceBullet.
        /// </summary>
        GameParticle[] GameParticles = new GameParticle[1000];

        /// <summary>
        /// StrobeFlash drives the random-colour flicker on the main menu. StrobeFlash2 flips on
        /// every gameplay update while StrobeTimer is positive, so RenderMap shows the white
        /// overlay on alternate updates.
        /// </summary>
        bool StrobeFlash = false;
        bool StrobeFlash2 = false;
        /// <summary>
        /// Rebuilt by ObjectAI on each update. It is true only while a chasing type 26 object has
        /// the player inside its 300-pixel box, and MoveThePlayer refuses to jump while it is set.
        /// </summary>
        bool GreedSighted = false;

        int SpawnTimer = 0;
        /// <summary>
        /// Counts type 26 objects crushed by stones in mode 17 and type 28 objects collected in
        /// mode 18. GenerateMap resets it; mode 17 ends at 5 and mode 18 at 3.
        /// </summary>
        int GreedsKilled = 0;

        int StrobeTimer = 0;
        /// <summary>
        /// Shared millisecond clock for timed screens: the splash, the menu strobe, the story, the
        /// ending and the in-level captions all read it. Each mode change resets it to 0 so the
        /// next screen starts its schedule from the beginning. GenerateMap resets it too, so a
        /// level's captions replay after a restart.
        /// </summary>
        int ElapsedTime = 0;
        /// <summary>
        /// World-pixel position of the view's top-left corner; a thing's screen position is its
        /// world position minus the camera.
        /// </summary>
        int CameraX = 0;
        int CameraY = 0;
        /// <summary>
        /// Blocks removed with pickaxes and not yet placed. BuildType is the MapTiles value that a
        /// left click writes, and GenerateMap sets it to the level's block as its last step.
        /// </summary>
        int GatheredBlocks = 0;
        int BuildType = 0;
        /// <summary>
        /// One unit of Food is eaten every 30000 ms of FoodTimer. Once none is left, each 30 s tick
        /// costs a heart instead.
        /// </summary>
        int Food = 0;
        int FoodTimer = 0;
        /// <summary>
        /// Lives on the current map, reset to 3 by GenerateMap. At 0 or below, GameProcessing
        /// starts the death fade, which rebuilds the same map.
        /// </summary>
        int Hearts = 0;
        /// <summary>
        /// Each pickaxe allows one block removal in GatherAndBuild.
        /// </summary>
        int PickAxes = 0;
        /// <summary>
        /// Furthest level reached, 0 to 8, where 0 unlocks only the first level. LoadData reads it
        /// at start, ProcessBlackOut raises it one step at a time and calls SaveData, and level
        /// select compares it with the digit pressed.
        /// </summary>
        int LevelsUnlocked = 0;
        int BiblesGathered = 0;
        int WingsGathered = 0; 
        /// <summary>
        /// Millisecond countdowns for an active Bible (set to 7000 on use) and for wings (set to
        /// 10000 on use), decremented by Timers. Each item can be used again only once its timer is
        /// at or below 0.
        /// </summary>
        int BibleTimer = 0;
        int WingsTimer = 0;
        /// <summary>
        /// Set to 7000 by GenerateMap and counted down in RenderMap while the level name is shown.
        /// FreedomTimer is set to 5000 when the cross is taken and counts down while its message
        /// shows.
        /// </summary>
        int LevelNameTimer = 0;
        int FreedomTimer = 0;

        /// <summary>
        /// Set by touching the cross (type 25), which is placed only in mode 12. While it is set,
        /// RenderMap skips the darkness mask, GameProcessing refills WingsTimer every update so
        /// flight never ends, most damage is ignored, and the door opens without the three items.
        /// GenerateMap and the Escape handler clear it.
        /// </summary>
        bool CrossGet = false;
        /// <summary>
        /// Key, Box and Letter record the three objective items. The door (type 6) starts the level
        /// exit only when all three are true, and GenerateMap resets them.
        /// </summary>
        bool Key = false;
        bool Box = false;
        bool Letter = false;
        /// <summary>
        /// While true, the letter art covers the screen, ObjectAI and ProcessFood are paused, and
        /// Enter in MoveThePlayer clears it and restarts the level song.
        /// </summary>
        bool ShowLetter = false;
        /// <summary>
        /// Tells ProcessBlackOut what a finished fade means: true moves on to the next mode, and
        /// false rebuilds the current map. It is cleared when a fade finishes or Escape is pressed,
        /// and while set it keeps the door from starting a second fade.
        /// </summary>
        bool DoorTouched = false;
        bool FinalChange = false;
        
        /// <summary>
        /// Holds both the alpha of the full-screen black overlay and the fade state. 0 means no
        /// fade; any positive value makes ProcessBlackOut add 0.05 per update until the value is
        /// clamped to 1. A fade started at 0.05 takes about 19 updates, and mode 18's win starts at
        /// 0.5 and takes about 10.
        /// </summary>
        float BlackOut = 0.0f;
        /// <summary>
        /// Milliseconds of full black drawn over the level after touching a type 16 object, counted
        /// down in GameProcessing.
        /// </summary>
        int TotalBlackout = 0;


        /// <summary>
        /// Requests a 1024 × 768 full-screen back buffer. The framework creates the graphics device
        /// later, so no drawing resources are made here.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.PreferredBackBufferWidth = ScreenWidth;
            graphics.PreferredBackBufferHeight = ScreenHeight;
            graphics.IsFullScreen = true;
        }

        /// <summary>
        /// Adds nothing of its own; the framework's base.Initialize is what triggers LoadContent.
        /// </summary>
        protected override void Initialize()
        {

            base.Initialize();
        }

        /// <summary>
        /// Loads the save, the audio, the art and the fonts, then allocates every pooled object and
        /// particle once. This must finish before the first Update, because gameplay code indexes
        /// the pools and art arrays without null checks.
        /// </summary>
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);
            // LoadData runs first and reads Content/SavedData/sdata.sav relative to the working
            // folder. If the file or folder is missing, the reader's constructor throws and
            // content loading stops.
            LoadData();

            LoadGameMusicAndSound();
            LoadGameArt();

            GameFont = Content.Load<SpriteFont>("GameFont");
            GameFont2 = Content.Load<SpriteFont>("GameFont2");

            // Objects are created only here. GenerateMap and PlaceObject reuse them and overwrite
            // only some fields, so values such as VerticalSpeed, AnimationIndex and animation
            // entries that a type does not set carry over from the slot's previous occupant.
            for (int i = 0; i < 200; i++)
            {
                GameObjects[i] = new GameObject();
            }

            for (int i = 0; i < 1000; i++)
            {
                GameParticles[i] = new GameParticle();
            }
        }


        protected override void UnloadContent()
        {
            
        }


        /// <summary>
        /// Per-frame logic, in this order: Escape is handled first, then menu transitions, then
        /// gameplay for modes 4 to 12 and 17 to 98, then the fade. Last, the input snapshots are
        /// stored for the next frame's edge tests.
        /// </summary>
        protected override void Update(GameTime gameTime)
        {
            CurrentKeyboardState = Keyboard.GetState();
            CurrentMouseState = Mouse.GetState();
            
                // Escape is edge-triggered, so holding it after returning to the menu does not go
                // on to quit the game on the next frame.
                if ((CurrentKeyboardState.IsKeyDown(Keys.Escape) && PreviousKeyboardState.IsKeyUp(Keys.Escape)))
                {
                    // Modes 0 to 3 (splash, menu, story and level select) quit the game. Every
                    // other mode except the ending goes back to the menu.
                    if (GameMode < 4)
                        this.Exit();
                    else
                    {
                        // The ending (mode 13) ignores Escape and returns to the menu on its own
                        // timer.
                        if (GameMode != 13)
                        {
                            GameMode = 1;
                            MediaPlayer.Stop();
                            // CrossGet is cleared so that the immunity it grants does not carry
                            // over into the next run. A running fade is dropped, so it does not
                            // finish on the menu.
                            CrossGet = false;
                            BlackOut = 0.0f;
                            DoorTouched = false;
                            MediaPlayer.Play(MenuMusic);
                        }
                    }
                }
                // Called in every mode, but it acts only in modes 1, 3, 14, 15 and 16, so menu
                // keys do nothing during gameplay.
                MainMenuProcessing();
                // Gameplay runs for level modes 4 to 12 and challenge modes 17 and 18.
                if((GameMode >= 4 && GameMode < 13) || (GameMode >= 17 && GameMode < 99))
                {
                    GameProcessing(gameTime);
                    
                    // The player's AstralTimer doubles as a shot cooldown: PlaceBullet sets it to
                    // 100, and MoveThePlayer fires only once it is at or below 0. If each update
                    // reports 16 ms, that allows one shot about every seventh update.
                    if (GameObjects[0].AstralTimer > 0)
                        GameObjects[0].AstralTimer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (GameMode == 18)
                    {
                        // Mode 18 is won when three thoughts (type 28) are collected. Setting the
                        // counter to 4 stops this block from firing again. DoorTouched, together
                        // with a fade already at 0.5, makes ProcessBlackOut send the game to mode
                        // 99 after about ten updates.
                        if (GreedsKilled == 3)
                        {
                            GreedsKilled = 4;
                            DoorTouched = true;
                            BlackOut = 0.5f;
                        }
                    }
                }
                // Runs in every mode and after gameplay, so a fade started this update already
                // takes its first 0.05 step.
                ProcessBlackOut();


            // Stored last, after every handler has compared against the old values. Code that
            // reads keys later in the frame, such as Draw, sees Current and Previous as equal.
            PreviousKeyboardState = CurrentKeyboardState;
            PreviousMouseState = CurrentMouseState;
            base.Update(gameTime);
        }


        /// <summary>
        /// Clears to black and draws one screen inside a single SpriteBatch pass. Several renderers
        /// also advance ElapsedTime or other counters, and some change GameMode, so those timings
        /// follow draw calls rather than updates.
        /// </summary>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // Each mode selects its renderer with a separate if. Modes 14 and 15 share one
            // renderer, and the gameplay range matches the one in Update.
            if(GameMode == 0)
                OpeningRendering(gameTime);
            if (GameMode == 1)
                MainMenuRendering(gameTime);
            if (GameMode == 2)
                OpeningStoryRendering(gameTime);
            if (GameMode == 3)
                LevelSelectRendering();
            if (GameMode == 16)
                CreditsRendering();
            if (GameMode == 99)
                CongratsRendering();
            if (GameMode == 100)
                SurvivalStatsRendering();
            if (GameMode == 14 || GameMode == 15)
                SelectViceRendering();
            if((GameMode >= 4 && GameMode < 13) || (GameMode >= 17 && GameMode < 99))
                RenderMap(gameTime);
            if (GameMode == 13)
                EndingRendering(gameTime);
            // The fade overlay is drawn last so it darkens everything, menus included. Its opacity
            // equals BlackOut, from nearly clear at 0.05 to opaque at 1.
            if (BlackOut > 0)
                spriteBatch.Draw(PBlack, new Rectangle(0, 0, ScreenWidth, ScreenHeight), Color.White * BlackOut);
            spriteBatch.End();
            base.Draw(gameTime);
        }

        /// <summary>
        /// Makes sure that the X and Y values being accessed are not out of bounds
        /// </summary>
        private bool TileFailsafe(int X, int Y, int Least, int Most)
        {
            if (X < Least || X > Most)
                return true;

            if (Y < Least || Y > Most)
                return true;

            return false;
        }



        // ***************** LOADING GAME ART AND RENDERING FUNCTIONS *********************** //
        #region
        private void LoadGameArt()
        {
            // Asset names are built from the loop index, so TileArt/0 to TileArt/10 and
            // TileArt/bg0 to TileArt/bg12 must exist; the loop bounds are the two tile-count
            // constants.
            for (int i = 0; i < NumOfTiles; i++)
            {
                TileArt[i] = Content.Load<Texture2D>("TileArt/" + i);
            }
            for (int i = 0; i < NumOfBGTiles; i++)
            {
                BGTileArt[i] = Content.Load<Texture2D>("TileArt/bg" + i);
            }
            SplashScreen = Content.Load<Texture2D>("retrosplash");
            Lighting = Content.Load<Texture2D>("lighting");
            Clouds = Content.Load<Texture2D>("clouds");
            Banner = Content.Load<Texture2D>("addictbanner");
            PWhite = Content.Load<Texture2D>("pwhite");
            PBlack = Content.Load<Texture2D>("pblack");
            Cursor = Content.Load<Texture2D>("cursor");
            Heart = Content.Load<Texture2D>("heart");
            Splatter = Content.Load<Texture2D>("splatter");
            Letter1 = Content.Load<Texture2D>("Letters/letter1");
            Letter2 = Content.Load<Texture2D>("Letters/letter2");
            Letter3 = Content.Load<Texture2D>("Letters/letter3");
            Letter4= Content.Load<Texture2D>("Letters/letter4");
            Letter5 = Content.Load<Texture2D>("Letters/letter5");
            Letter6 = Content.Load<Texture2D>("Letters/letter6");
            Letter7 = Content.Load<Texture2D>("Letters/letter7");
            Letter8 = Content.Load<Texture2D>("Letters/letter8");
            WingsLeft = Content.Load<Texture2D>("WingsLeft");
            WingsRight = Content.Load<Texture2D>("WingsRight");

            // Loads ObjectArt/0 to ObjectArt/73. Slots 74 to 79 stay null and must not be used as
            // art indexes.
            for (int i = 0; i < 74; i++)
            {
                ObjectArt[i] = Content.Load<Texture2D>("ObjectArt/" + i);
            }
        }

        /// <summary>
        /// Songs stream through MediaPlayer one at a time, while sound effects can overlap. Level9
        /// is the song for taking the cross. Level1 to Level8 follow the level modes 4 to 11, and
        /// ULevel1 and ULevel2 belong to the two challenges.
        /// </summary>
        private void LoadGameMusicAndSound()
        {
            MenuMusic = Content.Load<Song>("Sound/Menu");
            GoodLetter = Content.Load<Song>("Sound/LetterGood");
            BadLetter = Content.Load<Song>("Sound/LetterBad");
            Level1 = Content.Load<Song>("Sound/Level1");
            Level2 = Content.Load<Song>("Sound/Level2");
            Level3 = Content.Load<Song>("Sound/Level3");
            Level4 = Content.Load<Song>("Sound/Level4");
            Level5 = Content.Load<Song>("Sound/Level5");
            Level6 = Content.Load<Song>("Sound/Level6");
            Level7 = Content.Load<Song>("Sound/Level7");
            Level8 = Content.Load<Song>("Sound/Level8");
            ULevel1 = Content.Load<Song>("Sound/ulev1");
            ULevel2 = Content.Load<Song>("Sound/ulev2");
            Level9 = Content.Load<Song>("Sound/Triumph");

            GreedScreech = Content.Load<SoundEffect>("Sound/greedscreech");
            Shock = Content.Load<SoundEffect>("Sound/shock");
            ItemGet = Content.Load<SoundEffect>("Sound/itemget");
            FoodGet = Content.Load<SoundEffect>("Sound/foodget");
            Death = Content.Load<SoundEffect>("Sound/death");
            Frog = Content.Load<SoundEffect>("Sound/croak");
            Yell1 = Content.Load<SoundEffect>("Sound/yell1");
            Groan1 = Content.Load<SoundEffect>("Sound/groan2");
            Ghastly = Content.Load<SoundEffect>("Sound/yell3");
            Shoot = Content.Load<SoundEffect>("Sound/shoot");
            Flesh = Content.Load<SoundEffect>("Sound/flesh");
        }

        /// <summary>
        /// Shows the splash until ElapsedTime, advanced here in Draw, passes 3000 ms, then switches
        /// to the menu.
        /// </summary>
        private void OpeningRendering(GameTime gameTime)
        {
            ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
            spriteBatch.Draw(SplashScreen, new Vector2(0, 0), Color.White);
            if (ElapsedTime > 3000)
            {
                GameMode = 1;
                ElapsedTime = 0;
                // Set once and never cleared, so every song played from here on loops.
                MediaPlayer.IsRepeating = true;
                MediaPlayer.Play(MenuMusic);
            }
        }

        /// <summary>
        /// Draws the menu text and a random-colour strobe, with a new Random made on each call. The
        /// keys listed on screen are read in MainMenuProcessing, not here.
        /// </summary>
        private void MainMenuRendering(GameTime gameTime)
        {
            Random rand = new Random();
            ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
            
            spriteBatch.Draw(Banner, new Vector2(282, 100), Color.White);
            // Centring pattern used throughout the file: x = 512 − Length / 2. Length() is the
            // magnitude of the MeasureString vector, √(width² + height²), not the width alone. For
            // a 400 × 30 string that is about 401, so x ≈ 311 and the text sits about half a pixel
            // left of true centre.
            spriteBatch.DrawString(GameFont, "PRESS S TO BEGIN", new Vector2(512 - ((GameFont.MeasureString("PRESS S TO BEGIN")).Length() / 2), 300), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS C TO CONTINUE", new Vector2(512 - ((GameFont.MeasureString("PRESS C TO CONTINUE")).Length() / 2), 360), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS V FOR VICE CHALLENGES", new Vector2(512 - ((GameFont.MeasureString("PRESS V FOR VICE CHALLENGES")).Length() / 2), 420), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS T FOR SPECIAL THANKS AND CREDITS", new Vector2(512 - ((GameFont.MeasureString("PRESS T FOR SPECIAL THANKS AND CREDITS")).Length() / 2), 480), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS ESC TO QUIT", new Vector2(512 - ((GameFont.MeasureString("PRESS ESC TO QUIT")).Length() / 2), 540), Color.Red);
            
            // Next(0, 255) excludes 255, so each colour channel is 0 to 254.
            if (StrobeFlash)
                spriteBatch.Draw(PWhite, new Rectangle(0, 0, ScreenWidth, ScreenHeight), new Color(rand.Next(0, 255), rand.Next(0, 255), rand.Next(0, 255)));

            // After 6000 ms, StrobeFlash flips on every draw. At 6500 ms the clock resets and the
            // flash is cleared, which gives about half a second of flicker every 6.5 seconds.
            if (ElapsedTime > 6000)
            {
                if (!StrobeFlash)
                    StrobeFlash = true;
                else
                    StrobeFlash = false;
            }

            if (ElapsedTime > 6500)
            {
                ElapsedTime = 0;
                StrobeFlash = false;
            }
        }

        /// <summary>
        /// Text for the warning screen (mode 14) and the challenge picker (mode 15). The Enter, B
        /// and digit keys listed on screen are handled in MainMenuProcessing.
        /// </summary>
        private void SelectViceRendering()
        {
           
            

            if (GameMode == 14)
            {
                spriteBatch.DrawString(GameFont, "*WARNING!*", new Vector2(512 - ((GameFont.MeasureString("*WARNING!*")).Length() / 2), 200), Color.Red);
                spriteBatch.DrawString(GameFont, "VICE CHALLENGES ARE NOT FOR THE FAINT OF HEART!", 
                    new Vector2(512 - ((GameFont.MeasureString("VICE CHALLENGES ARE NOT FOR THE FAINT OF HEART!")).Length() / 2), 250), Color.Red);
                spriteBatch.DrawString(GameFont, "INSTRUCTIONS ARE *NOT* PROVIDED.", new Vector2(512 - ((GameFont.MeasureString("INSTRUCTIONS ARE *NOT* PROVIDED.")).Length() / 2), 300), Color.Red);
                spriteBatch.DrawString(GameFont, "YOU MUST SOLVE THESE PUZZLES YOURSELF. BE PREPARED!",
                    new Vector2(512 - ((GameFont.MeasureString("YOU MUST SOLVE THESE PUZZLES YOURSELF. BE PREPARED!")).Length() / 2), 350), Color.Red);
                spriteBatch.DrawString(GameFont, "IF YOU NEED HELP, PLEASE VISIT WWW.GAMEHELP.EXAMPLE",
                    new Vector2(512 - ((GameFont.MeasureString("IF YOU NEED HELP, PLEASE VISIT WWW.GAMEHELP.EXAMPLE")).Length() / 2), 400), Color.Red);

                spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE, B TO RETURN TO MAIN MENU",
                    new Vector2(512 - ((GameFont.MeasureString("PRESS ENTER TO CONTINUE, B TO RETURN TO MAIN MENU")).Length() / 2), 500), Color.Red);
            }

            if (GameMode == 15)
            {
                spriteBatch.DrawString(GameFont, "PRESS A NUMBER TO SELECT A VICE CHALLENGE",
                    new Vector2(512 - ((GameFont.MeasureString("PRESS A NUMBER TO SELECT A VICE CHALLENGE")).Length() / 2), 200), Color.Red);
                spriteBatch.DrawString(GameFont, "1 - TED VS. GREED",
                    new Vector2(512 - ((GameFont.MeasureString("1 - TED VS. GREED")).Length() / 2), 300), Color.Red);
                spriteBatch.DrawString(GameFont, "2 - TED VS. SADISM",
                    new Vector2(512 - ((GameFont.MeasureString("2 - TED VS. SADISM")).Length() / 2), 350), Color.Red);
            }
        }
        /// <summary>
        /// Static credits page. B is read in MainMenuProcessing and returns to the menu.
        /// </summary>
        private void CreditsRendering()
        {
            spriteBatch.DrawString(GameFont, "CREDITS", new Vector2(512 - ((GameFont.MeasureString("CREDITS")).Length() / 2), 200), Color.Red);
            spriteBatch.DrawString(GameFont, "GAME DEVELOPED BY SAM SAMPLE",
                new Vector2(512 - ((GameFont.MeasureString("GAME DEVELOPED BY SAM SAMPLE")).Length() / 2), 250), Color.Red);

            spriteBatch.DrawString(GameFont, "THANK YOU FREESOUND.ORG MEMBERS:",
                new Vector2(512 - ((GameFont.MeasureString("THANK YOU FREESOUND.ORG MEMBERS:")).Length() / 2), 300), Color.Red);
            spriteBatch.DrawString(GameFont, "SOUNDFAN1, SOUNDFAN2, DJ SAMPLE, SOUNDFAN3, SOUNDFAN4",
                new Vector2(512 - ((GameFont.MeasureString("SOUNDFAN1, SOUNDFAN2, DJ SAMPLE, SOUNDFAN3, SOUNDFAN4")).Length() / 2), 350), Color.Red);
            spriteBatch.DrawString(GameFont, "SOUNDFAN5, SOUNDFAN6, SOUNDFAN7",
                new Vector2(512 - ((GameFont.MeasureString("SOUNDFAN5, SOUNDFAN6, SOUNDFAN7")).Length() / 2), 400), Color.Red);

            spriteBatch.DrawString(GameFont, "THANK YOU LPERS: PLAYER1, PLAYER2, PLAYER3",
                            new Vector2(512 - ((GameFont.MeasureString("THANK YOU LPERS: PLAYER1, PLAYER2, PLAYER3")).Length() / 2), 450), Color.Red);
            spriteBatch.DrawString(GameFont, "PLAYER4, PLAYER5, PLAYER6",
                new Vector2(512 - ((GameFont.MeasureString("PLAYER4, PLAYER5, PLAYER6")).Length() / 2), 500), Color.Red);

            spriteBatch.DrawString(GameFont, "I AM THANKFUL TO GOD, FRIENDS, AND FAMILY. . .",
                new Vector2(512 - ((GameFont.MeasureString("I AM THANKFUL TO GOD, FRIENDS, AND FAMILY. . .")).Length() / 2), 550), Color.Red);
            spriteBatch.DrawString(GameFont, "AND YOU! MY GAMING FRIENDS ;) KEEP IT COOL YA'll",
                new Vector2(512 - ((GameFont.MeasureString("AND YOU! MY GAMING FRIENDS ;) KEEP IT COOL YA'll")).Length() / 2), 600), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS B TO RETURN TO MAIN MENU",
                new Vector2(512 - ((GameFont.MeasureString("PRESS B TO RETURN TO MAIN MENU")).Length() / 2), 700), Color.Red);
        }

        /// <summary>
        /// Shown in mode 99 after either challenge is cleared.
        /// </summary>
        private void CongratsRendering()
        {
            spriteBatch.DrawString(GameFont, "CONGRATULATIONS ON CLEARING THIS VICE!", new Vector2(512 - ((GameFont.MeasureString("CONGRATULATIONS ON CLEARING THIS VICE!")).Length() / 2), 200), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS ESCAPE TO RETURN TO THE MENU", 
                new Vector2(512 - ((GameFont.MeasureString("PRESS ESCAPE TO RETURN TO THE MENU")).Length() / 2), 350), Color.Red);

            // This handler is in the render method and listens for Enter, while the screen text
            // says Escape. Update has already stored this frame's keys as the previous state, so
            // Enter is read as held. Escape also reaches the menu, through Update.
            if (CurrentKeyboardState.IsKeyDown(Keys.Enter))
                GameMode = 1;
        }

        /// <summary>
        /// Page for mode 100 that prints GreedsKilled. Escape leaves through Update, because mode
        /// 100 is above 3 and is not 13.
        /// </summary>
        private void SurvivalStatsRendering()
        {
            spriteBatch.DrawString(GameFont, "YOU TOOK ON " + GreedsKilled + " SADISTS!", 
                new Vector2(512 - ((GameFont.MeasureString("YOU TOOK ON " + GreedsKilled + " SADISTS!")).Length() / 2), 200), Color.Red);
            spriteBatch.DrawString(GameFont, "PRESS ESCAPE TO RETURN TO THE MENU",
                new Vector2(512 - ((GameFont.MeasureString("PRESS ESCAPE TO RETURN TO THE MENU")).Length() / 2), 350), Color.Red);
        }

        /// <summary>
        /// Ending sequence for mode 13, timed by ElapsedTime in Draw. The song changes at 5 s,
        /// captions show in the windows 7–11, 13–17, 19–23, 25–29, 31–35 and 40–48 s, and at 51 s
        /// the game returns to the menu. No song is started on that return, so the repeating ending
        /// song keeps playing on the menu.
        /// </summary>
        private void EndingRendering(GameTime gameTime)
        {
            
            ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
            
            if (ElapsedTime > 5000)
            {
                // FinalChange makes the song start only once per ending. ProcessBlackOut clears
                // it when an ending begins.
                if (!FinalChange)
                {
                    MediaPlayer.Stop();
                    MediaPlayer.Play(GoodLetter);
                    FinalChange = true;
                }

            }

            // Each window uses strict bounds, so a caption is hidden at exactly its start and end
            // millisecond.
            if (ElapsedTime > 7000 && ElapsedTime < 11000)
            {
                spriteBatch.DrawString(GameFont, "A GAME BY SAM SAMPLE", new Vector2(512 - ((GameFont.MeasureString("A GAME BY SAM SAMPLE")).Length() / 2), 384), Color.White);
            }
            if (ElapsedTime > 13000 && ElapsedTime < 17000)
            {
                spriteBatch.DrawString(GameFont, "ADDICT", new Vector2(512 - ((GameFont.MeasureString("ADDICT")).Length() / 2), 384), Color.White);
            }

            if (ElapsedTime > 19000 && ElapsedTime < 23000)
            {
                spriteBatch.DrawString(GameFont, "INSPIRED BY TRUE EVENTS", new Vector2(512 - ((GameFont.MeasureString("INSPIRED BY TRUE EVENTS")).Length() / 2), 384), Color.White);
            }
            if (ElapsedTime > 25000 && ElapsedTime < 29000)
            {
                spriteBatch.DrawString(GameFont, "EXPERIENCED BY YOU", new Vector2(512 - ((GameFont.MeasureString("EXPERIENCED BY YOU")).Length() / 2), 384), Color.Red);
            }
            if (ElapsedTime > 31000 && ElapsedTime < 35000)
            {
                spriteBatch.DrawString(GameFont, "THANKS FOR PLAYING!", new Vector2(512 - ((GameFont.MeasureString("THANKS FOR PLAYING!")).Length() / 2), 384), Color.White);
            }

            if (ElapsedTime > 40000 && ElapsedTime < 48000)
            {
                spriteBatch.DrawString(GameFont, "Welcome home, honey! I love you! :)", new Vector2(512 - ((GameFont.MeasureString("Welcome home, honey! I love you! :)")).Length() / 2), 384), Color.White);
            }


            if (ElapsedTime > 51000)
            {
                GameMode = 1;
            }
        }

        /// <summary>
        /// Lists one row per unlocked level. Row n appears when LevelsUnlocked ≥ n − 1, at y = 300
        /// + 50(n − 1); with LevelsUnlocked = 2, rows 1 to 3 show at y 300, 350 and 400.
        /// MainMenuProcessing checks the digit keys against the same thresholds.
        /// </summary>
        private void LevelSelectRendering()
        {
            spriteBatch.DrawString(GameFont, "PRESS A NUMBER TO CONTINUE AT ANY NETHER", new Vector2(512 - ((GameFont.MeasureString("PRESS A NUMBER TO CONTINUE AT ANY NETHER")).Length() / 2), 200), Color.Red);

            if (LevelsUnlocked >= 0)
            {
                spriteBatch.DrawString(GameFont, "1 - THE RIM", new Vector2(512 - ((GameFont.MeasureString("1 - THE RIM")).Length() / 2), 300), Color.Red);
            }

            if (LevelsUnlocked >= 1)
            {
                spriteBatch.DrawString(GameFont, "2 - OUTER ABYSS", new Vector2(512 - ((GameFont.MeasureString("2 - OUTER ABYSS")).Length() / 2), 350), Color.Red);
            }

            if (LevelsUnlocked >= 2)
            {
                spriteBatch.DrawString(GameFont, "3 - THIRD CIRCLE", new Vector2(512 - ((GameFont.MeasureString("3 - THIRD CIRCLE")).Length() / 2), 400), Color.Red);
            }

            if (LevelsUnlocked >= 3)
            {
                spriteBatch.DrawString(GameFont, "4 - UNDERWORLD", new Vector2(512 - ((GameFont.MeasureString("4 - UNDERWORLD")).Length() / 2), 450), Color.Red);
            }

            if (LevelsUnlocked >= 4)
            {
                spriteBatch.DrawString(GameFont, "5 - HUMOR", new Vector2(512 - ((GameFont.MeasureString("5 - HUMOR")).Length() / 2), 500), Color.Red);
            }

            if (LevelsUnlocked >= 5)
            {
                spriteBatch.DrawString(GameFont, "6 - TORTURE ROOM", new Vector2(512 - ((GameFont.MeasureString("6 - TORTURE ROOM")).Length() / 2), 550), Color.Red);
            }

            if (LevelsUnlocked >= 6)
            {
                spriteBatch.DrawString(GameFont, "7 - DEAD CHAMBER", new Vector2(512 - ((GameFont.MeasureString("7 - DEAD CHAMBER")).Length() / 2), 600), Color.Red);
            }

            if (LevelsUnlocked >= 7)
            {
                spriteBatch.DrawString(GameFont, "8 - THE PIT", new Vector2(512 - ((GameFont.MeasureString("8 - THE PIT")).Length() / 2), 650), Color.Red);
            }

            if (LevelsUnlocked >= 8)
            {
                spriteBatch.DrawString(GameFont, "9 - SANCTUARY", new Vector2(512 - ((GameFont.MeasureString("9 - SANCTUARY")).Length() / 2), 700), Color.Red);
            }
        }

        /// <summary>
        /// Story captions timed by ElapsedTime in Draw; at 28 s the first level starts.
        /// </summary>
        private void OpeningStoryRendering(GameTime gameTime)
        {
            
            ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
            if (ElapsedTime > 1000 && ElapsedTime < 5000)
            {
                spriteBatch.DrawString(GameFont, "DON'T BE FRIGHTENED. . .", new Vector2(512 - ((GameFont.MeasureString("DON'T BE FRIGHTENED. . .")).Length() / 2), 384), Color.White);
            }

            if (ElapsedTime > 7000 && ElapsedTime < 11000)
            {
                spriteBatch.DrawString(GameFont, "THIS IS A STORY OF LOVE.", new Vector2(512 - ((GameFont.MeasureString("THIS IS A STORY OF LOVE.")).Length() / 2), 384), Color.White);
            }

            if (ElapsedTime > 13000 && ElapsedTime < 19000)
            {
                spriteBatch.DrawString(GameFont, "YOU MUST JOURNEY DEEP WITHIN YOUR MIND.", new Vector2(512 - ((GameFont.MeasureString("YOU MUST JOURNEY DEEP WITHIN YOUR MIND.")).Length() / 2), 384), Color.White);
            }

            if (ElapsedTime > 21000 && ElapsedTime < 25000)
            {
                spriteBatch.DrawString(GameFont, "I WILL BE YOUR GUIDE.", new Vector2(512 - ((GameFont.MeasureString("I WILL BE YOUR GUIDE.")).Length() / 2), 384), Color.Red);
            }


            if (ElapsedTime > 28000)
            {
                // GameMode is set before GenerateMap because the generator chooses blocks,
                // backgrounds and objects from the current mode. Every level start in this file
                // keeps that order.
                GameMode = 4;
                GenerateMap();
                MediaPlayer.Stop();
                MediaPlayer.Play(Level1);
            }

        }
        #endregion

        /// <summary>
        /// Draws a gameplay frame back to front: background tiles, solid tiles, splatter, objects,
        /// particles in mode 18, the darkness mask, objective items again above the mask, then the
        /// HUD, captions, cursor, letter, messages and full-screen effects. Each draw covers
        /// earlier ones, so moving a step changes what the darkness or an overlay hides.
        /// </summary>
        private void RenderMap(GameTime gameTime)
        {
            for (int y = 0; y < MapHeight; y++)
            {
                for (int x = 0; x < MapWidth; x++)
                {
                    // A tile is drawn only if its top-left pixel lies no more than 96 pixels (two
                    // tiles) beyond the view on any side. The loops still visit all 10000 cells;
                    // this test only skips the draw calls.
                    if (x * 48 > CameraX - 96 && x * 48 < CameraX + ScreenWidth+96 && y * 48 > CameraY - 96 && y * 48 < CameraY + ScreenHeight+96)
                    {
                        // Background values index BGTileArt directly, so 0 is a real texture here,
                        // unlike in MapTiles.
                        spriteBatch.Draw(BGTileArt[MapBGTiles[x + (y * 100)]], new Vector2((x * 48) - CameraX, (y * 48) - CameraY), Color.White);
                    }
                }
            }
            for (int y = 0; y < MapHeight; y++)
            {
                for (int x = 0; x < MapWidth; x++)
                {
                    if (x * 48 > CameraX - 96 && x * 48 < CameraX + ScreenWidth+96 && y * 48 > CameraY - 96 && y * 48 < CameraY + ScreenHeight+96)
                    {
                        if (MapTiles[x + (y * 100)] > 0)
                        {
                            // Block value v draws TileArt[v − 1]; value 0 is skipped as empty.
                            spriteBatch.Draw(TileArt[MapTiles[x + (y * 100)] - 1], new Vector2((x * 48) - CameraX, (y * 48) - CameraY), Color.White);
                        }
                    }
                }
            }

            for (int y = 0; y < MapHeight; y++)
            {
                for (int x = 0; x < MapWidth; x++)
                {
                    if (x * 48 > CameraX - 96 && x * 48 < CameraX + ScreenWidth+96 && y * 48 > CameraY - 96 && y * 48 < CameraY + ScreenHeight+96)
                    {
                        if (MapSplatterTiles[x + (y * 100)] > 0)
                        {
                            spriteBatch.Draw(Splatter, new Vector2((x * 48) - CameraX, (y * 48) - CameraY), Color.White);
                        }
                    }
                }
            }

            // Objects use the same 96-pixel margin, tested on their top-left corner. The player in
            // slot 0 is drawn first, so other objects draw over it.
            for (int i = 0; i < 200; i++)
            {
                if (GameObjects[i].Active)
                {
                    if (GameObjects[i].X > CameraX - 96 && GameObjects[i].X < CameraX + ScreenWidth+96 && GameObjects[i].Y > CameraY - 96 && GameObjects[i].Y < CameraY + ScreenHeight+96)
                    {
                        // Wings are drawn before the player's body so the body overlaps them;
                        // Direction true means facing left.
                        if (i == 0) // rendering the player's wings. . .
                        {
                            if (WingsTimer > 0)
                            {
                                if (GameObjects[i].Direction) // 38 x 48
                                    spriteBatch.Draw(WingsLeft, new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                                else
                                    spriteBatch.Draw(WingsRight, new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                            }
                        }

                        // The six branches split on Direction, Moving and Jumping so that exactly
                        // one sprite is drawn: still art when idle, a frame picked by
                        // AnimationIndex when moving, and jump art whenever Jumping is set. For
                        // static types, Direction true swaps in LeftStillArt, which ObjectAI uses
                        // to show a triggered state.
                        if (GameObjects[i].Direction == false && GameObjects[i].Moving == false && !GameObjects[i].Jumping)
                        {
                            spriteBatch.Draw(ObjectArt[GameObjects[i].RightStillArt], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }

                        if (GameObjects[i].Direction && GameObjects[i].Moving == false && !GameObjects[i].Jumping)
                        {
                            spriteBatch.Draw(ObjectArt[GameObjects[i].LeftStillArt], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }

                        if (GameObjects[i].Direction == false && GameObjects[i].Moving && !GameObjects[i].Jumping)
                        {
                            spriteBatch.Draw(ObjectArt[GameObjects[i].RightAnimation[GameObjects[i].AnimationIndex]], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }

                        if (GameObjects[i].Direction && GameObjects[i].Moving && !GameObjects[i].Jumping)
                        {
                            spriteBatch.Draw(ObjectArt[GameObjects[i].LeftAnimation[GameObjects[i].AnimationIndex]], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }

                        if (GameObjects[i].Direction == false && GameObjects[i].Jumping)
                        {
                            spriteBatch.Draw(ObjectArt[GameObjects[i].JumpingArtRight], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }

                        if (GameObjects[i].Direction && GameObjects[i].Jumping)
                        {
                            spriteBatch.Draw(ObjectArt[GameObjects[i].JumpingArtLeft], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }
                    }
                }
            }

            // Particles are drawn only in mode 18, the one mode where the shooting control works.
            if (GameMode == 18)
                RenderParticles();

            if (!CrossGet)
            {
                if (GameMode == 4 || BibleTimer > 0) // The first nether is never really dark
                {
                    // The lighting texture is offset by 1024 on both axes, so that its centre
                    // lands on the player's centre (X + 24, Y + 24). This assumes the texture is
                    // about 2048 pixels wide with a hole in the middle.
                    spriteBatch.Draw(Lighting, new Vector2((GameObjects[0].X + 24) - 1024 - CameraX, (GameObjects[0].Y + 24) - 1024 - CameraY), Color.White*0.85f);
                } else
                {
                    // Everywhere else the mask is fully opaque. In mode 4, or with a Bible active,
                    // it is drawn at 85 %, so about 15 % of the scene shows through the dark area.
                    spriteBatch.Draw(Lighting, new Vector2((GameObjects[0].X + 24) - 1024 - CameraX, (GameObjects[0].Y + 24) - 1024 - CameraY), Color.White);
                }
            }

            // Letters, boxes, keys, doors, the cross and thoughts (types 1, 2, 3, 6, 25 and 28)
            // are drawn a second time above the darkness mask so the objectives stay visible in
            // unlit areas.
            for (int i = 0; i < 200; i++)
            {
                if (GameObjects[i].Active)
                {
                    if (GameObjects[i].X > CameraX - 96 && GameObjects[i].X < CameraX + ScreenWidth+96 && GameObjects[i].Y > CameraY - 96 && GameObjects[i].Y < CameraY + ScreenHeight+96)
                    {
                        if (GameObjects[i].Type == 1 || GameObjects[i].Type == 2 || GameObjects[i].Type == 3 
                            || GameObjects[i].Type == 6 || GameObjects[i].Type == 25 || GameObjects[i].Type == 28)
                        {
                          spriteBatch.Draw(ObjectArt[GameObjects[i].RightStillArt], new Vector2(GameObjects[i].X - CameraX, GameObjects[i].Y - CameraY), Color.White);
                        }
                    }
                }
            }
            // HUD icons reuse object art: 46 is the food object, 43 the pickaxe, 47 the Bible and
            // 48 the wings. Each is drawn at a fixed screen position with its count beside it.
            spriteBatch.Draw(ObjectArt[46], new Vector2(15, 690), Color.White); // food icon
            spriteBatch.DrawString(GameFont2, "" +Food, new Vector2(65, 690), Color.White*0.7f);
            spriteBatch.Draw(ObjectArt[43], new Vector2(165, 690), Color.White);
            spriteBatch.DrawString(GameFont2, PickAxes + "", new Vector2(215, 690), Color.White * 0.7f);
            spriteBatch.DrawString(GameFont2, "(R-CLICK)", new Vector2(165, 740), Color.White * 0.7f);

            spriteBatch.Draw(ObjectArt[47], new Vector2(315, 690), Color.White); 
            spriteBatch.DrawString(GameFont2, BiblesGathered+"", new Vector2(365, 690), Color.White * 0.7f);
            spriteBatch.DrawString(GameFont2, "(B)", new Vector2(315, 740), Color.White * 0.7f);

            spriteBatch.Draw(ObjectArt[48], new Vector2(465, 690), Color.White);
            spriteBatch.DrawString(GameFont2, WingsGathered + "", new Vector2(515, 690), Color.White * 0.7f);
            spriteBatch.DrawString(GameFont2, "(W)", new Vector2(465, 740), Color.White * 0.7f);

            // Whole seconds left, by integer division: 6999 ms shows 6, and 999 ms shows 0 while
            // the effect is still active.
            if (BibleTimer > 0)
                spriteBatch.DrawString(GameFont2, (BibleTimer / 1000)+"", new Vector2(365, 710), Color.Yellow * 0.7f);

            if (WingsTimer > 0)
                spriteBatch.DrawString(GameFont2, (WingsTimer / 1000) + "", new Vector2(515, 710), Color.Yellow * 0.7f);

            // Counted down here in Draw, so the level name shows for about 7 s after each map is
            // generated.
            if (LevelNameTimer > 0)
            {
                LevelNameTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (GameMode == 4)
                    spriteBatch.DrawString(GameFont, "THE RIM", new Vector2(512 - ((GameFont.MeasureString("THE RIM")).Length() / 2), 50), Color.White);
                if (GameMode == 5)
                    spriteBatch.DrawString(GameFont, "OUTER ABYSS", new Vector2(512 - ((GameFont.MeasureString("OUTER ABYSS")).Length() / 2), 50), Color.White);
                if (GameMode == 6)
                    spriteBatch.DrawString(GameFont, "THIRD CIRCLE", new Vector2(512 - ((GameFont.MeasureString("THIRD CIRCLE")).Length() / 2), 50), Color.White);
                if (GameMode == 7)
                    spriteBatch.DrawString(GameFont, "UNDERWORLD", new Vector2(512 - ((GameFont.MeasureString("UNDERWORLD")).Length() / 2), 50), Color.White);
                if (GameMode == 8)
                    spriteBatch.DrawString(GameFont, "HUMOR", new Vector2(512 - ((GameFont.MeasureString("HUMOR")).Length() / 2), 50), Color.White);
                if (GameMode == 9)
                    spriteBatch.DrawString(GameFont, "TORTURE ROOM", new Vector2(512 - ((GameFont.MeasureString("TORTURE ROOM")).Length() / 2), 50), Color.White);
                if (GameMode == 10)
                    spriteBatch.DrawString(GameFont, "DEAD CHAMBER", new Vector2(512 - ((GameFont.MeasureString("DEAD CHAMBER")).Length() / 2), 50), Color.White);
                if (GameMode == 11)
                    spriteBatch.DrawString(GameFont, "THE PIT", new Vector2(512 - ((GameFont.MeasureString("THE PIT")).Length() / 2), 50), Color.White);
                if (GameMode == 12)
                    spriteBatch.DrawString(GameFont, "SANCTUARY", new Vector2(512 - ((GameFont.MeasureString("SANCTUARY")).Length() / 2), 50), Color.White);
                if (GameMode == 17)
                    spriteBatch.DrawString(GameFont, "TED VS. GREED", new Vector2(512 - ((GameFont.MeasureString("TED VS. GREED")).Length() / 2), 50), Color.White);
                if (GameMode == 18)
                    spriteBatch.DrawString(GameFont, "TED VS. SADISM", new Vector2(512 - ((GameFont.MeasureString("TED VS. SADISM")).Length() / 2), 50), Color.White);
            }

            // rendering gathered blocks
            spriteBatch.DrawString(GameFont, "BLOCKS: " + GatheredBlocks, new Vector2(800, 690), Color.White * 0.7f);
            spriteBatch.DrawString(GameFont2, "(L-CLICK)", new Vector2(800, 740), Color.White * 0.7f);
            // rendering hearts
            for (int i = 0; i < Hearts; i++)
            {
                spriteBatch.Draw(Heart, new Vector2(720 + (i * 50), 40), Color.White*0.7f);
            }

            // Also advances ElapsedTime for the caption schedule, and must run inside the open
            // SpriteBatch pass.
            DisplayInstructions(gameTime);

            // The cursor is drawn at the raw mouse position. GatherAndBuild adds the camera offset
            // to the same values to find the world tile.
            spriteBatch.Draw(Cursor, new Vector2(CurrentMouseState.X, CurrentMouseState.Y), Color.White * 0.7f);

            // Both challenges count in GreedsKilled: mode 17 finishes at 5 in CheckStones, and
            // mode 18 at 3 in Update.
            if (GameMode == 17)
                spriteBatch.DrawString(GameFont, "GREEDS KILLED: " + GreedsKilled + "/5", new Vector2(20, 20), Color.Red * 0.7f);
            if (GameMode == 18)
                spriteBatch.DrawString(GameFont, "THOUGHTS GATHERED: " + GreedsKilled + "/3", new Vector2(20, 20), Color.Red * 0.7f);

            // Letter pages exist for modes 4 to 11 only. Modes 12, 17 and 18 place no letter
            // object, so ShowLetter is not set there.
            if (ShowLetter)
            {
                if (GameMode == 4)
                {
                    spriteBatch.Draw(Letter1, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }
                if (GameMode == 5)
                {
                    spriteBatch.Draw(Letter2, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }
                if (GameMode == 6)
                {
                    spriteBatch.Draw(Letter3, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }
                if (GameMode == 7)
                {
                    spriteBatch.Draw(Letter4, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                    
                }
                if (GameMode == 8)
                {
                    spriteBatch.Draw(Letter5, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }
                if (GameMode == 9)
                {
                    spriteBatch.Draw(Letter6, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }
                if (GameMode == 10)
                {
                    spriteBatch.Draw(Letter7, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }
                if (GameMode == 11)
                {
                    spriteBatch.Draw(Letter8, new Vector2(0, 0), Color.White);
                    spriteBatch.DrawString(GameFont, "PRESS ENTER TO CONTINUE", new Vector2(20, 700), Color.Red);
                }

            }

            // FreedomTimer counts down in Draw, so the message shows for about 5 s after the cross
            // is taken.
            if (FreedomTimer > 0)
            {
                FreedomTimer -= gameTime.ElapsedGameTime.Milliseconds;
                spriteBatch.DrawString(GameFont, "YOU ARE FREE! FLY FROM THIS PLACE!", new Vector2(512 - ((GameFont.MeasureString("YOU ARE FREE! FLY FROM THIS PLACE!")).Length() / 2), 300), Color.Red);
            }

            // Drawn after the HUD, so a blackout hides everything except the strobe, which is
            // drawn after it.
            if (TotalBlackout > 0)
            {
                spriteBatch.Draw(PBlack, new Rectangle(0, 0, ScreenWidth, ScreenHeight), Color.White);
            }

            // StrobeFlash2 flips on every gameplay update, so the white rectangle appears on every
            // other update while StrobeTimer runs.
            if (StrobeTimer > 0)
            {
                if (StrobeFlash2)
                    spriteBatch.Draw(PWhite, new Rectangle(0, 0, ScreenWidth, ScreenHeight), Color.White);
            }
        }

        /// <summary>
        /// Each particle is drawn as the PWhite texture, tinted dark red for blood (type 0) or dark
        /// grey for bullets, at its world position minus the camera.
        /// </summary>
        private void RenderParticles()
        {
            for (int i = 0; i < 1000; i++)
            {

                if (GameParticles[i].Active)
                {
                    if (GameParticles[i].Type == 0)
                    {
                        spriteBatch.Draw(PWhite, new Vector2(GameParticles[i].X - CameraX, GameParticles[i].Y - CameraY), Color.DarkRed);
                    }
                    else
                    {
                        spriteBatch.Draw(PWhite, new Vector2(GameParticles[i].X - CameraX, GameParticles[i].Y - CameraY), Color.DarkGray);
                    }
                }
            }
        }

        /// <summary>
        /// Handles keys on the menu screens. The mode blocks are separate ifs, not else-ifs, so the
        /// block for a new mode can run in the same call as the transition into it. For example,
        /// Enter on the warning screen leads straight into the picker's digit checks.
        /// </summary>
        private void MainMenuProcessing()
        {
            if (GameMode == 1) // main menu
            {
                // Main-menu keys are level-triggered. When several are held, the last matching
                // test wins, so S and C together end in level select.
                if (CurrentKeyboardState.IsKeyDown(Keys.S))
                {
                    GameMode = 2;
                    MediaPlayer.Stop();
                    MediaPlayer.Play(GoodLetter);
                    ElapsedTime = 0;
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.V))
                {
                    GameMode = 14;
                    ElapsedTime = 0;
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.T))
                {
                    GameMode = 16;
                    ElapsedTime = 0;
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.C))
                {
                    GameMode = 3;
                    ElapsedTime = 0;
                }
            }
            // A digit starts its level only if LevelsUnlocked is at least digit − 1. Each start
            // sets GameMode, builds the map, swaps the song and resets ElapsedTime, in that order.
            if (GameMode == 3) // Level select
            {

                if (CurrentKeyboardState.IsKeyDown(Keys.D1))
                {
                    if (LevelsUnlocked >= 0)
                    {
                        GameMode = 4;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level1);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D2))
                {
                    if (LevelsUnlocked >= 1)
                    {
                        GameMode = 5;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level2);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D3))
                {
                    if (LevelsUnlocked >= 2)
                    {
                        GameMode = 6;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level3);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D4))
                {
                    if (LevelsUnlocked >= 3)
                    {
                        GameMode = 7;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level4);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D5))
                {
                    if (LevelsUnlocked >= 4)
                    {
                        GameMode = 8;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level5);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D6))
                {
                    if (LevelsUnlocked >= 5)
                    {
                        GameMode = 9;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level6);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D7))
                {
                    if (LevelsUnlocked >= 6)
                    {
                        GameMode = 10;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level7);
                        ElapsedTime = 0;
                    }
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D8))
                {
                    if (LevelsUnlocked >= 7)
                    {
                        GameMode = 11;
                        GenerateMap();
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level8);
                        ElapsedTime = 0;
                    }
                }
                // Level 12 starts with the music stopped and no new song; its only song comes from
                // taking the cross.
                if (CurrentKeyboardState.IsKeyDown(Keys.D9))
                {
                    if (LevelsUnlocked >= 8)
                    {
                        GameMode = 12;
                        GenerateMap();
                        MediaPlayer.Stop();
                        ElapsedTime = 0;
                    }
                }
            }
            // Enter and B are edge-triggered here, so one press moves one screen.
            if (GameMode == 14)
            {
                if (CurrentKeyboardState.IsKeyDown(Keys.Enter) && PreviousKeyboardState.IsKeyUp(Keys.Enter))
                {
                    GameMode = 15;
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.B) && PreviousKeyboardState.IsKeyUp(Keys.B))
                {
                    GameMode = 1;
                }
            }
            // The picker starts a challenge on the first digit held: 1 is mode 17 and 2 is mode
            // 18.
            if (GameMode == 15)
            {
                if (CurrentKeyboardState.IsKeyDown(Keys.D1))
                {
                    GameMode = 17;
                    GenerateMap();
                    MediaPlayer.Stop();
                    MediaPlayer.Play(ULevel1);
                    ElapsedTime = 0;
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.D2))
                {
                    GameMode = 18;
                    GenerateMap();
                    MediaPlayer.Stop();
                    MediaPlayer.Play(ULevel2);
                    ElapsedTime = 0;
                }
            }
            if (GameMode == 16)
            {
                if (CurrentKeyboardState.IsKeyDown(Keys.B) && PreviousKeyboardState.IsKeyUp(Keys.B))
                {
                    GameMode = 1;
                }
            }
        }

        /// <summary>
        /// Runs one gameplay step in a fixed order: screen-effect timers, previous positions,
        /// mining and building, hunger, player input, AI, object contacts, particles, stone checks,
        /// item timers, player animation, gravity with tile collision, and finally the camera.
        /// Previous positions must be stored before anything moves, because CheckObjectCollision
        /// compares against them to tell which way an object crossed a tile edge.
        /// </summary>
        private void GameProcessing(GameTime gameTime)
        {
            if (TotalBlackout > 0)
            {
                TotalBlackout -= gameTime.ElapsedGameTime.Milliseconds;
            }
            // Flips StrobeFlash2 once per update while the strobe runs, which produces the
            // flicker.
            if (StrobeTimer > 0)
            {
                StrobeTimer -= gameTime.ElapsedGameTime.Milliseconds;
                if (!StrobeFlash2)
                    StrobeFlash2 = true;
                else
                    StrobeFlash2 = false;
            }
            // With the cross taken, the wings timer is reset to 10000 ms every update, so flight
            // never runs out.
            if (CrossGet)
                WingsTimer = 10000;
            EstablishObjectPreviousPositions();
            GatherAndBuild();
            ProcessFood(gameTime);
            MoveThePlayer();
            // AI is frozen while a letter is shown; contact effects below still run.
            if (!ShowLetter)
                ObjectAI(gameTime);
            CollidingWithOtherObjects();
            RunBloodSpurt(gameTime);
            RunBullets(gameTime);
            CheckStones();
            Timers(gameTime);
            AnimateObject(gameTime, 0);
            GravityAndCollisionCheck();

            // Centres the view on the middle of the player's 48-pixel body, X + 24. For X = 100,
            // CameraX = 100 + 24 − 512 = −388, which the clamp below raises to 0.
            CameraX = GameObjects[0].X + 24 - (ScreenWidth / 2);
            CameraY = GameObjects[0].Y + 24 - (ScreenHeight / 2);

            // Clamped to 0..3776 and 0..4032 so the view stays inside the 4800-pixel map.
            if (CameraX < 0)
                CameraX = 0;
            if (CameraY < 0)
                CameraY = 0;
            if (CameraX > 3776)
                CameraX = 3776;
            if (CameraY > 4032)
                CameraY = 4032;

            // Starts the death fade once. The exact comparison with 0.0f holds because each path
            // that ends a fade sets BlackOut back to exactly 0.0f. With DoorTouched false,
            // ProcessBlackOut rebuilds the same map when the fade completes.
            if (Hearts <= 0 && BlackOut == 0.0f)
            {
                BlackOut = 0.05f;
                Death.Play();
            }
        }

        /// <summary>
        /// Builds a fresh map for the current GameMode and resets the per-run state. In order, it
        /// resets counters, clears tiles and splatter, deactivates objects and sets up the player,
        /// picks the mode's block and background, fills the ground, carves tunnels with random
        /// walks, restores the borders, scatters items, hazards and enemies, and places the
        /// objective items. Callers must set GameMode first.
        /// </summary>
        private void GenerateMap()
        {
            int p = 0;
            byte Block = 0;
            byte BGBlock = 1;

            bool PlatformReady = false;
            bool DigLeft = false;
            bool DoorPlaced = false;
            bool LetterPlaced = false;
            bool BoxPlaced = false;
            bool KeyPlaced = false;
            bool CrossPlaced = false;
            bool FourToggle = false;

            // A single Random from the default constructor drives every roll in this method, so
            // each call produces a different map.
            Random ran = new Random();

            // Resets the per-run counters. DoorTouched and BlackOut are left alone here;
            // ProcessBlackOut and the Escape handler manage them.
            GreedsKilled = 0;
            FreedomTimer = 0;
            LevelNameTimer = 7000;
            BiblesGathered = 0;
            BibleTimer = 0;
            WingsGathered = 0;
            WingsTimer = 0;
            PickAxes = 0;
            GatheredBlocks = 0;
            Food = 10;
            FoodTimer = 0;
            Hearts = 3;
            Key = false;
            Letter = false;
            ShowLetter = false;
            Box = false;
            ElapsedTime = 0;
            CrossGet = false;

            // Clears the solid and splatter layers; every background cell is overwritten further
            // down.
            for (int i = 0; i < 10000; i++)
            {
                MapTiles[i] = 0;
                MapSplatterTiles[i] = 0;
            }

            // The same splatter scatter is used for modes 10, 11 and 18. ran.Next(0, 50) > 45 keeps
            // 46 to 49, about 8 % of tiles.
            if (GameMode == 10 || GameMode == 11 || GameMode == 18)
            {
                for (int i = 0; i < 10000; i++)
                {
                    if (ran.Next(0, 50) > 45)
                        MapSplatterTiles[i] = 1;
                }
            }

            // Only these fields are reset here. PlaceObject sets the rest for each type, so fields
            // a type does not touch keep older values.
            for (int i = 0; i < 200; i++)
            {
                GameObjects[i].Active = false;
                GameObjects[i].Direction = false;
                GameObjects[i].Jumping = false;
                GameObjects[i].Moving = false;
                GameObjects[i].AstralTimer = 0;
            }

            // The player lives in slot 0 and uses art indexes 0 to 11: still frames, six-frame
            // walk cycles for each side, and jump frames.
            GameObjects[0].Active = true;
            GameObjects[0].RightStillArt = 0;
            GameObjects[0].LeftStillArt = 6;
            GameObjects[0].RightAnimation[0] = 1;
            GameObjects[0].RightAnimation[1] = 2;
            GameObjects[0].RightAnimation[2] = 1;
            GameObjects[0].RightAnimation[3] = 3;
            GameObjects[0].RightAnimation[4] = 4;
            GameObjects[0].RightAnimation[5] = 3;
            GameObjects[0].RightAnimationNumbers = 6;
            GameObjects[0].LeftAnimation[0] = 7;
            GameObjects[0].LeftAnimation[1] = 8;
            GameObjects[0].LeftAnimation[2] = 7;
            GameObjects[0].LeftAnimation[3] = 9;
            GameObjects[0].LeftAnimation[4] = 10;
            GameObjects[0].LeftAnimation[5] = 9;
            GameObjects[0].LeftAnimationNumbers = 6;
            GameObjects[0].JumpingArtLeft = 11;
            GameObjects[0].JumpingArtRight = 5;
            GameObjects[0].Direction = false;
            GameObjects[0].Speed = 4;
            // The start position X 55, Y 120 lies in column 1, row 2. That is inside the open
            // strip of rows 0 to 2 and above the floor restored at cells 300 to 305.
            GameObjects[0].X = 55;
            GameObjects[0].Y = 120;

            // Block is a MapTiles value, drawn with TileArt[Block − 1], and is used both for the
            // ground and for blocks the player places. BGBlock is an index into BGTileArt.
            if (GameMode == 4) // change a block to a specific type, so that it always comes out that way.
            {              // change the block to the same as the background so that it goes away.
                Block = 2;
                BGBlock = 1;
            }
            if (GameMode == 5)
            {
                Block = 1;
                BGBlock = 0;
            }
            if (GameMode == 6)
            {
                Block = 3;
                BGBlock = 3;
            }
            if (GameMode == 7)
            {
                Block = 4;
                BGBlock = 4;
            }
            if (GameMode == 8)
            {
                Block = 5;
                BGBlock = 5;
            }
            if (GameMode == 9)
            {
                Block = 6;
                BGBlock = 6;
            }
            if (GameMode == 10)
            {
                Block = 7;
                BGBlock = 7;
            }
            if (GameMode == 11)
            {
                Block = 8;
                BGBlock = 8;
            }
            if (GameMode == 12)
            {
                Block = 7;
                BGBlock = 11;
            }
            if (GameMode == 17)
            {
                Block = 9;
                BGBlock = 12;
            }
            
            // Mode 18 rolls both at random: background 0 to 8 and block 1 to 9, because Next
            // excludes its upper bound.
            if (GameMode == 18)
            {
                BGBlock = ((byte)ran.Next(0, 9));
                Block = ((byte)ran.Next(1, 10));
            }

            // Every cell gets the mode's background before the striped modes overwrite some of
            // them.
            for (int i = 0; i < 10000; i++)
            {
                MapBGTiles[i] = BGBlock;
            }

            // Mode 5 stripes. p takes the values 6, 12, 18 and so on, and each pass paints the
            // indexes p + 100z for z from 0 to 98 with background 2, making a vertical line one
            // cell wide. The loop ends after the pass in which p first exceeds 100.
            if (GameMode == 5)
            {
                while (true)
                {
                    p += 6;
                    for (int z = 0; z < 99; z++)
                    {
                        MapBGTiles[p + (100 * z)] = 2;
                    }
                    if (p > 100)
                        break;

                }
            }

            // Mode 12 stripes. p steps by 4, and each line p + 100z alternates between background
            // 10 and 9; FourToggle flips after the last row (z = 98) of each line. The loop ends
            // after p passes 99.
            if (GameMode == 12)
            {
                while (true)
                {
                    p += 4;
                    for (int z = 0; z < 99; z++)
                    {
                        if (FourToggle == false)
                        {
                            MapBGTiles[p + (100 * z)] = 10;
                            if(z == 98)
                                FourToggle = true;
                        }
                        else
                        {
                            MapBGTiles[p + (100 * z)] = 9;
                            if (z == 98)
                                FourToggle = false;
                        }
                    }
                    if (p > 99)
                        break;
                }
            }

            // The bottom three rows, indexes 9700 to 9999, are the floor. They are written again
            // after carving, so tunnels can never open them.
            for (int i = 9700; i < 10000; i++)
            {
                MapTiles[i] = Block;
            }

            // Everything from index 300 (row 3) downward starts solid. Rows 0 to 2 stay empty as
            // the open strip the player spawns in.
            for (int i = 300; i < 10000; i++)
            {
                MapTiles[i] = Block;
            }

            // Carves tunnels with repeated random walks. n is a start index on row 3 and p is the
            // walk's cursor. Each walk alternates a vertical shaft with a horizontal run until p
            // passes the bottom of the map; then n moves right by 1 to 15 cells and a new walk
            // starts. Walking ends once n passes 400, which gives roughly a dozen walks across the
            // top rows.
            int n = 300;
            p = n;
            PlatformReady = true;
            DigLeft = false;


            while (true)
            {
                int count = 0;
                // Shaft step: clears 1 to 8 cells straight down from p, then moves p below them.
                // For example, count 5 at p = 315 clears 315, 415, 515, 615 and 715 and leaves p
                // at 815.
                if (PlatformReady)
                {
                    count = ran.Next(1, 9);
                    for (int z = 0; z < count; z++)
                    {
                        if (TileFailsafe(p + (z * 100), 22, 0, 9999))
                            continue;
                        MapTiles[p + (z * 100)] = 0;
                    }
                    p += (count*100);
                    PlatformReady = false;

                    // Even odds for the next run's direction: rolls 0 to 24 dig right, 25 to 49
                    // dig left.
                    if (ran.Next(0, 50) < 25)
                        DigLeft = false;
                    else
                        DigLeft = true;
                }
                else
                {
                    // Run step: clears 4 to 23 consecutive indexes to the right of p, or to the
                    // left, and moves p to the end of the run. Indexes are flat, so a run that
                    // passes a row edge continues on the neighbouring row; the border columns are
                    // rebuilt later.
                    count = ran.Next(4, 24);
                    for (int z = 0; z < count; z++)
                    {
                        if (!TileFailsafe(p + z, 22, 0, 9999))
                        {
                            if (DigLeft == false)
                            {
                                MapTiles[p + z] = 0;
                            }
                        }
                        if (TileFailsafe(p - z, 22, 0, 9999))
                            continue;
                        if (DigLeft == true)
                        {
                            MapTiles[p - z] = 0;
                        }
                    }
                    if (DigLeft == false)
                    {
                        p += count;
                    }
                    else
                    {
                        p -= count;
                    }
                    PlatformReady = true;
                }

                // A walk that reaches index 10000 or more has left the map, so the next walk
                // starts 1 to 15 cells further along row 3.
                if (p >= 10000) // platform went too far out. . .
                {
                    n += (ran.Next(1, 16));
                    p = n;
                }

                if (n > 400)
                    break;
            }

            if (GameMode == 11)
            {
                p = 300;
            }
            
            // Mode 11 punches extra holes. Starting from p = 300, it jumps 0 to 149 cells at a
            // time and clears a hole 0 to 4 cells wide and 0 to 4 high; zero-sized holes clear
            // nothing. It stops once p passes 9999, and the average jump of about 75 cells gives
            // roughly 130 attempts.
            if (GameMode == 11)
            {

                for (int i = 0; i < 1; )
                {
                    int HoleWidth = ran.Next(0, 5);
                    int HoleHeight = ran.Next(0, 5);
                    int Gap = ran.Next(0, 150);
                    p += Gap;
                    if(p > 9999)
                        i = 1;
                    for (int z = 0; z < HoleHeight; z++)
                    {
                        for (int x = 0; x < HoleWidth; x++)
                        {
                            int Tile = p + x + (z * 100);
                            if (TileFailsafe(Tile, 22, 0, 9999))
                                continue;
                            MapTiles[Tile] = 0;

                        }
                    }
                }

            }

            //Build surroundings
            
            for (int i = 0; i < 99; i++)
            {
                // Columns 0 and 99 are made solid again for rows 0 to 98 after carving; row 99 is
                // restored just below.
                MapTiles[i * 100] = Block;
                MapTiles[(i * 100) + 99] = Block;
            }
            // Cells 300 to 305 (row 3, columns 0 to 5) are made solid again so the spawn point has
            // ground beneath it.
            for (int i = 300; i < 306; i++)
            {
                MapTiles[i] = Block;
            }
            // Restores the floor rows a final time, after all carving.
            for (int i = 9700; i < 10000; i++)
            {
                MapTiles[i] = Block;
            }
            
            // if marsh, remove some tiles so that part of it is submerged
            if (GameMode == 17)
            {
                // Turns some type 9 ground into types 10 and 11. A cell qualifies on a 3-in-50
                // roll (47 to 49); then rolls 26 to 49 out of 50 give type 10 and the rest type
                // 11. About 6 % of that ground changes, split almost evenly.
                for (int i = 0; i < 10000; i++)
                {
                    if (ran.Next(0, 50) > 46)
                    {
                        if (MapTiles[i] == 9)
                        {
                            if (ran.Next(0, 50) > 25)
                                MapTiles[i] = 10;
                            else
                                MapTiles[i] = 11;
                        }
                    }
                }
            }
            
            //place gathered blocks
            
            for (int i = 0; i < 10000; i++)
            {
                // About 2 % of cells (rolls 98 or 99 out of 100) become candidates for a pickup.
                if (ran.Next(0, 100) > 97)
                {
                    if (MapTiles[i] == 0)
                    {
                        if (TileFailsafe((i + 100), 22, 0, 9999))
                            continue;
                        // An object is placed only in an empty cell whose neighbour directly below
                        // (index + 100) is solid, so it starts standing on ground. The range check
                        // skips the bottom row, which has no cell below it.
                        if (MapTiles[i + 100] > 0)
                        {
                            // Half food (type 0), half pickaxes (type 7). Index i becomes pixel
                            // position ((i % 100) × 48, (i / 100) × 48), so i = 1234 is column 34,
                            // row 12, at (1632, 576).
                            if (ran.Next(0, 50) < 25)
                                PlaceObject(0, (i % 100) * 48, (i / 100) * 48);
                            else
                                PlaceObject(7, (i % 100) * 48, (i / 100) * 48);
                        }
                    }
                }
            }


            
            // Threshold is the percentile an object must beat. 97 leaves about 2 % of valid spots,
            // 96 about 3 %, and 93 about 6 %.
            int Threshold = 97;
            // Mode 8 uses 3 % and mode 17 uses 6 % for its props and hazards; the other modes use
            // 2 %.
            if (GameMode == 8)
                Threshold = 96;
            if (GameMode == 17)
                Threshold = 93;
            

            for (int i = 0; i < 10000; i++)
            {
                // Each level draws its hazards and props from its own pool, using the same ground
                // rule.
                if (ran.Next(0, 100) > Threshold)
                {
                    if (MapTiles[i] == 0)
                    {
                        if (TileFailsafe((i + 100), 22, 0, 9999))
                            continue;
                        if (MapTiles[i + 100] > 0)
                        {
                            if (GameMode == 4) // first level
                            {
                                if (ran.Next(0, 50) < 25)
                                    PlaceObject(4, (i % 100) * 48, (i / 100) * 48);
                                else
                                    PlaceObject(5, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 5) // second level
                            {
                                // Values 0 to 74 split into three equal thirds for types 8, 9 and
                                // 10; c never reaches 75.
                                int c = ran.Next(0, 75);
                                if (c < 25)
                                    PlaceObject(8, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 25 && c < 50)
                                    PlaceObject(9, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 50 && c <= 75)
                                    PlaceObject(10, (i % 100) * 48, (i / 100) * 48);

                            }

                            if (GameMode == 6)
                            {
                                if (ran.Next(0, 50) < 25)
                                    PlaceObject(14, (i % 100) * 48, (i / 100) * 48);
                                else
                                    PlaceObject(15, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 7)
                            {
                                if (ran.Next(0, 50) < 25)
                                    PlaceObject(16, (i % 100) * 48, (i / 100) * 48);
                                else
                                    PlaceObject(17, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 8)
                            {

                                // Mode 8 mix over 0 to 74: 0–24 gives type 18 (strobe), 25–33 type
                                // 4, 34–39 type 19, and 40–74 type 20 (spikes). That is 25, 9, 6
                                // and 35 chances out of 75.
                                int c = ran.Next(0, 75);
                                if (c < 25)
                                    PlaceObject(18, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 25 && c < 40)
                                    if (c > 33)
                                        PlaceObject(19, (i % 100) * 48, (i / 100) * 48);
                                    else
                                        PlaceObject(4, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 40 && c <= 75)
                                    PlaceObject(20, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 9)
                            {
                                int c = ran.Next(0, 75);
                                if (c < 25)
                                    PlaceObject(21, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 25 && c < 50)
                                    PlaceObject(22, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 50 && c <= 75)
                                    PlaceObject(23, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 10)
                            {
                                // The same split as mode 8 with other types: 0–24 gives type 20,
                                // 25–33 type 19, 34–39 type 16, and 40–74 type 23.
                                int c = ran.Next(0, 75);
                                if (c < 25)
                                    PlaceObject(20, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 25 && c < 40)
                                    if (c > 33)
                                        PlaceObject(16, (i % 100) * 48, (i / 100) * 48);
                                    else
                                        PlaceObject(19, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 40 && c <= 75)
                                    PlaceObject(23, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 11)
                            {

                                // 0–24 gives type 20, 25–33 type 14, 34–39 type 24, and 40–74 type
                                // 23.
                                int c = ran.Next(0, 75);
                                if (c < 25)
                                    PlaceObject(20, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 25 && c < 40)
                                    if (c > 33)
                                        PlaceObject(24, (i % 100) * 48, (i / 100) * 48);
                                    else
                                        PlaceObject(14, (i % 100) * 48, (i / 100) * 48);
                                if (c >= 40 && c <= 75)
                                    PlaceObject(23, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 12)
                            {
                                if (ran.Next(0, 50) < 25)
                                    PlaceObject(4, (i % 100) * 48, (i / 100) * 48);
                                else
                                    PlaceObject(20, (i % 100) * 48, (i / 100) * 48);
                            }

                            if (GameMode == 17)
                            {
                                // Rolls 0 to 37 out of 50 give stones (type 5, 76 %) and the rest
                                // give Bibles (type 12). Stones are what defeat greeds in
                                // CheckStones.
                                if (ran.Next(0, 50) < 38)
                                    PlaceObject(5, (i % 100) * 48, (i / 100) * 48);
                                else
                                    PlaceObject(12, (i % 100) * 48, (i / 100) * 48);
                            }
                        }
                    }
                }
            }

            // Every mode except 17 scatters Bibles and wings at about 2 %, half of each; mode 18
            // gets them too.
            if (GameMode != 17)
            {
                //Place Holy Books and Wings
                for (int i = 0; i < 10000; i++)
                {
                    if (ran.Next(0, 100) > 97)
                    {
                        if (MapTiles[i] == 0)
                        {
                            if (TileFailsafe((i + 100), 22, 0, 9999))
                                continue;
                            if (MapTiles[i + 100] > 0)
                            {
                                if (ran.Next(0, 50) < 25)
                                {
                                    // Mode 4 gets no Bibles, so that half of its rolls places
                                    // nothing.
                                    if (GameMode != 4)
                                        PlaceObject(12, (i % 100) * 48, (i / 100) * 48);
                                }
                                else
                                    PlaceObject(13, (i % 100) * 48, (i / 100) * 48);
                            }
                        }
                    }
                }

                // Modes other than 17 and 18 place type 11 chasers from row 10 down (index 1000).
                // The rate is about 2 % of valid cells, or 5 % in mode 12, and mode 4 gets none.
                if (GameMode != 18)
                {

                    //Place anti-social selves
                    for (int i = 1000; i < 10000; i++)
                    {
                        Threshold = 97;
                        if (GameMode == 12)
                            Threshold = 94;
                        if (ran.Next(0, 100) > Threshold)
                        {
                            if (MapTiles[i] == 0)
                            {
                                if (TileFailsafe((i + 100), 22, 0, 9999))
                                    continue;
                                if (MapTiles[i + 100] > 0)
                                {
                                    if (GameMode != 4)
                                        PlaceObject(11, (i % 100) * 48, (i / 100) * 48);
                                }
                            }
                        }
                    }

                    // Freeing the last four slots guarantees room for the four objective objects
                    // placed next, even if the scatters above filled the pool. Whatever those
                    // slots held is dropped.
                    GameObjects[199].Active = false;
                    GameObjects[198].Active = false;
                    GameObjects[197].Active = false;
                    GameObjects[196].Active = false;

                    if (GameMode != 12)
                    {
                        // Each objective is placed by scanning a band of rows, with a 1 % chance
                        // per valid cell, and rescanning until one is placed. The letter comes
                        // from row 60 down, the box from row 70, the key from row 80 and the door
                        // from row 90, so later objectives lie deeper. These loops end only after
                        // a placement, so each band needs at least one empty cell with solid
                        // ground below.
                        while (true)
                        {
                            for (int z = 6000; z < 10000; z++)
                            {
                                if (ran.Next(0, 100) > 98)
                                {
                                    if (MapTiles[z] == 0)
                                    {
                                        if (TileFailsafe((z + 100), 22, 0, 9999))
                                            continue;
                                        if (MapTiles[z + 100] > 0)
                                        {
                                            PlaceObject(1, (z % 100) * 48, (z / 100) * 48);
                                            LetterPlaced = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (LetterPlaced)
                                break;
                        }

                        while (true)
                        {
                            for (int z = 7000; z < 10000; z++)
                            {
                                if (ran.Next(0, 100) > 98)
                                {
                                    if (MapTiles[z] == 0)
                                    {
                                        if (TileFailsafe((z + 100), 22, 0, 9999))
                                            continue;
                                        if (MapTiles[z + 100] > 0)
                                        {
                                            PlaceObject(2, (z % 100) * 48, (z / 100) * 48);
                                            BoxPlaced = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (BoxPlaced)
                                break;
                        }

                        while (true)
                        {
                            for (int z = 8000; z < 10000; z++)
                            {

                                if (ran.Next(0, 100) > 98)
                                {
                                    if (MapTiles[z] == 0)
                                    {
                                        if (TileFailsafe((z + 100), 22, 0, 9999))
                                            continue;
                                        if (MapTiles[z + 100] > 0)
                                        {
                                            PlaceObject(3, (z % 100) * 48, (z / 100) * 48);
                                            KeyPlaced = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (KeyPlaced)
                                break;

                        }

                        while (true)
                        {
                            for (int z = 9000; z < 10000; z++)
                            {

                                if (ran.Next(0, 100) > 98)
                                {
                                    if (MapTiles[z] == 0)
                                    {
                                        if (TileFailsafe((z + 100), 22, 0, 9999))
                                            continue;
                                        if (MapTiles[z + 100] > 0)
                                        {
                                            PlaceObject(6, (z % 100) * 48, (z / 100) * 48);
                                            DoorPlaced = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (DoorPlaced)
                                break;

                        }
                    }
                    else
                    {
                        // Mode 12 has no letter, box or key. The door may be anywhere from row 3
                        // down, and the cross that opens it is placed from row 90 down.
                        while (true)
                        {
                            for (int z = 300; z < 10000; z++)
                            {

                                if (ran.Next(0, 100) > 98)
                                {
                                    if (MapTiles[z] == 0)
                                    {
                                        if (TileFailsafe((z + 100), 22, 0, 9999))
                                            continue;
                                        if (MapTiles[z + 100] > 0)
                                        {
                                            PlaceObject(6, (z % 100) * 48, (z / 100) * 48);
                                            DoorPlaced = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (DoorPlaced)
                                break;

                        }

                        while (true)
                        {
                            for (int z = 9000; z < 10000; z++)
                            {

                                if (ran.Next(0, 100) > 98)
                                {
                                    if (MapTiles[z] == 0)
                                    {
                                        if (TileFailsafe((z + 100), 22, 0, 9999))
                                            continue;
                                        if (MapTiles[z + 100] > 0)
                                        {
                                            PlaceObject(25, (z % 100) * 48, (z / 100) * 48);
                                            CrossPlaced = true;
                                            break;
                                        }
                                    }
                                }
                            }
                            if (CrossPlaced)
                                break;

                        }



                    }
                }
                else
                {
                    // Instead of chasers, mode 18 places type 27 attackers at about 5 % of valid
                    // cells from row 10 down.
                    for (int i = 1000; i < 10000; i++)
                    {
                        Threshold = 94;
                        if(ran.Next(0, 100) > Threshold)
                        {
                            if (MapTiles[i] == 0)
                            {
                                if (TileFailsafe((i + 100), 22, 0, 9999))
                                    continue;
                                if (MapTiles[i + 100] > 0)
                                {
                                    if (GameMode != 4)
                                        PlaceObject(27, (i % 100) * 48, (i / 100) * 48);
                                }
                            }
                        }
                    }

                    // Frees three slots for the three thoughts placed next.
                    GameObjects[197].Active = false;
                    GameObjects[198].Active = false;
                    GameObjects[199].Active = false;

                    // Places exactly three thoughts (type 28) from row 50 down, at 1 % per valid
                    // cell. After each placement the scan jumps 500 cells, five rows, so the
                    // thoughts are spread out, and the outer loop repeats the scan until three are
                    // placed.
                    int Thoughts = 0;
                    for (int i = 0; i < 1; )
                    {
                        for (int z = 5000; z < 10000; z++)
                        {
                            Threshold = 98;
                            if (ran.Next(0, 100) > Threshold)
                            {
                                if (MapTiles[z] == 0)
                                {
                                    if (TileFailsafe((z + 100), 22, 0, 9999))
                                        continue;
                                    if (MapTiles[z + 100] > 0)
                                    {
                                        if (GameMode != 4)
                                        {
                                            PlaceObject(28, (z % 100) * 48, (z / 100) * 48);
                                            Thoughts++;
                                            z += 500;
                                            if (Thoughts >= 3)
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                        if (Thoughts >= 3)
                            i = 1;
                    }
                }
            }

            if (GameMode == 17)
            {
                // Mode 17 frees slots 179 to 199 and places at least 20 greeds (type 26) from row
                // 40 down, at about 7 % per valid cell, skipping a row after each one. count
                // tallies placement calls and can pass 20 during the final scan.
                int count = 0;
                for (int i = 179; i < 200; i++)
                    GameObjects[i].Active = false;

                while (true)
                {
                    for (int z = 4000; z < 10000; z++)
                    {

                        if (ran.Next(0, 100) > 92)
                        {
                            if (MapTiles[z] == 0)
                            {
                                if (TileFailsafe((z + 100), 22, 0, 9999))
                                    continue;
                                if (MapTiles[z + 100] > 0)
                                {
                                    PlaceObject(26, (z % 100) * 48, (z / 100) * 48);
                                    count++;
                                    z += 100;
                                }
                            }
                        }
                    }

                    if (count >= 20)
                        break;
                }
            }

            // Blocks the player builds use the level's ground block, including mode 18's random
            // one.
            BuildType = Block;
        }

        /// <summary>
        /// Puts a new object of the given type at pixel position (X, Y) in the first inactive slot,
        /// changing only the fields that type's branch sets. The loop breaks after that slot
        /// whether or not the type matched a branch, so an unknown type leaves the slot inactive,
        /// and a full pool places nothing.
        /// </summary>
        private void PlaceObject(byte Type, int X, int Y)
        {
            // This Random is used by types 21 and 26 only. On .NET Core and later each new Random
            // takes its own seed, so calls made within the same timer tick still roll apart.
            Random r = new Random();

            for (int i = 0; i < 200; i++)
            {
                if (GameObjects[i].Active == false)
                {
                    if (Type == 0)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 46;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 1)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 40;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 2)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 41;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 3)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 42;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 4)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 24;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 5)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 39;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 6)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 44;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 7)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 43;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 8)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 28;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 9)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 28;
                        GameObjects[i].LeftStillArt = 29;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 10)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 26;
                        GameObjects[i].LeftStillArt = 27;
                        GameObjects[i].Type = Type;
                    }
                    // Type 11 chaser: Speed 5 and six-frame walk cycles for each side. ObjectAI
                    // moves it, and CollidingWithOtherObjects later uses its Jumping flag to mark
                    // that it has already hurt the player.
                    if (Type == 11)
                    {
                        GameObjects[i].Jumping = false;
                        GameObjects[i].Moving = false;
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 12;
                        GameObjects[i].LeftStillArt = 18;
                        GameObjects[i].Speed = 5;
                        GameObjects[i].Type = Type;           // anti social self - left 23 right 17
                        GameObjects[i].JumpingArtLeft = 23;
                        GameObjects[i].JumpingArtRight = 17;
                        GameObjects[i].RightAnimationNumbers = 6;
                        GameObjects[i].RightAnimation[0] = 13;
                        GameObjects[i].RightAnimation[1] = 14;
                        GameObjects[i].RightAnimation[2] = 13;
                        GameObjects[i].RightAnimation[3] = 15;
                        GameObjects[i].RightAnimation[4] = 16;
                        GameObjects[i].RightAnimation[5] = 15;
                        GameObjects[i].LeftAnimationNumbers = 6;
                        GameObjects[i].LeftAnimation[0] = 19;
                        GameObjects[i].LeftAnimation[1] = 20;
                        GameObjects[i].LeftAnimation[2] = 19;
                        GameObjects[i].LeftAnimation[3] = 21;
                        GameObjects[i].LeftAnimation[4] = 22;
                        GameObjects[i].LeftAnimation[5] = 21;
                    }
                    if (Type == 12)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 47;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 13)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 48;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 14)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 49;
                        GameObjects[i].LeftStillArt = 24;
                        GameObjects[i].Type = Type;
                    }
                    // Types 15 and 23 get the same setup: a four-frame cycle starting at art 50
                    // and Speed 4, which ObjectAI uses to move them upward.
                    if (Type == 15)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 50;
                        GameObjects[i].RightAnimationNumbers = 4;
                        GameObjects[i].Moving = false;
                        GameObjects[i].RightAnimation[0] = 50;
                        GameObjects[i].RightAnimation[1] = 51;
                        GameObjects[i].RightAnimation[2] = 52;
                        GameObjects[i].RightAnimation[3] = 53;
                        GameObjects[i].Speed = 4;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 16)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 49;
                        GameObjects[i].Type = Type;
                    }
                    // Type 17 starts already Moving and floats because gravity skips it; ObjectAI
                    // moves it 2 pixels per update.
                    if (Type == 17)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Moving = true;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightAnimationNumbers = 4;
                        GameObjects[i].RightAnimation[0] = 31;
                        GameObjects[i].RightAnimation[1] = 32;
                        GameObjects[i].RightAnimation[2] = 33;
                        GameObjects[i].RightAnimation[3] = 32;
                        GameObjects[i].LeftAnimationNumbers = 4;
                        GameObjects[i].LeftAnimation[0] = 34;
                        GameObjects[i].LeftAnimation[1] = 35;
                        GameObjects[i].LeftAnimation[2] = 36;
                        GameObjects[i].LeftAnimation[3] = 35;
                        GameObjects[i].Speed = 2;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 18)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 49;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 19)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 24;
                        GameObjects[i].LeftStillArt = 25;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 20)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 54;
                        GameObjects[i].Type = Type;
                    }
                    // Type 21 gets Speed 0 or 1 at even odds. ObjectAI never adds this Speed to
                    // its position; it uses it only to let Speed 0 objects react to the player.
                    if (Type == 21)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        if (r.Next(0, 50) < 25)
                        {
                            GameObjects[i].Speed = 0;
                        }
                        else
                        {
                            GameObjects[i].Speed = 1;
                        }
                        GameObjects[i].RightStillArt = 37;
                        GameObjects[i].LeftStillArt = 19;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 22)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 49;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 23)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 50;
                        GameObjects[i].RightAnimationNumbers = 4;
                        GameObjects[i].Moving = false;
                        GameObjects[i].RightAnimation[0] = 50;
                        GameObjects[i].RightAnimation[1] = 51;
                        GameObjects[i].RightAnimation[2] = 52;
                        GameObjects[i].RightAnimation[3] = 53;
                        GameObjects[i].Speed = 4;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 24)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 38;
                        GameObjects[i].Type = Type;
                    }
                    if (Type == 25)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 45;
                        GameObjects[i].Type = Type;
                    }
                    // Type 26 greed faces a random side and uses art 55 to 60; Speed 3 is its
                    // chase speed.
                    if (Type == 26)
                    {
                        GameObjects[i].Jumping = false;
                        GameObjects[i].Moving = false;
                        if (r.Next(0, 50) < 25)
                        {
                            GameObjects[i].Direction = false;
                        }
                        else
                        {
                            GameObjects[i].Direction = true;
                        }
                        
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 55;
                        GameObjects[i].LeftStillArt = 58;
                        GameObjects[i].Speed = 3;
                        GameObjects[i].Type = Type;
                        GameObjects[i].JumpingArtLeft = 58;
                        GameObjects[i].JumpingArtRight = 55;
                        GameObjects[i].RightAnimationNumbers = 4;
                        GameObjects[i].RightAnimation[0] = 55;
                        GameObjects[i].RightAnimation[1] = 56;
                        GameObjects[i].RightAnimation[2] = 57;
                        GameObjects[i].RightAnimation[3] = 56;
                        GameObjects[i].LeftAnimationNumbers = 4;
                        GameObjects[i].LeftAnimation[0] = 58;
                        GameObjects[i].LeftAnimation[1] = 59;
                        GameObjects[i].LeftAnimation[2] = 60;
                        GameObjects[i].LeftAnimation[3] = 58;
                    }
                    // Type 27 attacker: Health 6 means it takes six bullet hits. It has Speed 2
                    // and six-frame walk cycles using art 61 to 72.
                    if (Type == 27)
                    {
                        GameObjects[i].Health = 6;
                        GameObjects[i].Jumping = false;
                        GameObjects[i].Moving = false;
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 61;
                        GameObjects[i].LeftStillArt = 67;
                        GameObjects[i].Speed = 2;
                        GameObjects[i].Type = Type;
                        GameObjects[i].JumpingArtLeft = 72;
                        GameObjects[i].JumpingArtRight = 66;
                        GameObjects[i].RightAnimationNumbers = 6;
                        GameObjects[i].RightAnimation[0] = 62;
                        GameObjects[i].RightAnimation[1] = 63;
                        GameObjects[i].RightAnimation[2] = 62;
                        GameObjects[i].RightAnimation[3] = 64;
                        GameObjects[i].RightAnimation[4] = 65;
                        GameObjects[i].RightAnimation[5] = 64;
                        GameObjects[i].LeftAnimationNumbers = 6;
                        GameObjects[i].LeftAnimation[0] = 68;
                        GameObjects[i].LeftAnimation[1] = 69;
                        GameObjects[i].LeftAnimation[2] = 68;
                        GameObjects[i].LeftAnimation[3] = 70;
                        GameObjects[i].LeftAnimation[4] = 71;
                        GameObjects[i].LeftAnimation[5] = 70;
                    }
                    if (Type == 28)
                    {
                        GameObjects[i].Direction = false;
                        GameObjects[i].Active = true;
                        GameObjects[i].X = X;
                        GameObjects[i].Y = Y;
                        GameObjects[i].RightStillArt = 73;
                        GameObjects[i].Type = Type;
                    }
                    // Stops after the first inactive slot, so each call uses at most one slot.
                    break;
                }
            }
        }

        /// <summary>
        /// Turns this update's keys into player state: shooting, Bible and wing use, horizontal
        /// movement, restart, closing a letter, the Jumping flag and the jump itself. It runs
        /// before gravity and collision, so moves made here are corrected later in the same update.
        /// </summary>
        private void MoveThePlayer()
        {
            bool OppositeKeys = false;

            // Moving reflects only this update's keys; the renderer uses it to choose between
            // still art and the walk cycle.
            GameObjects[0].Moving = false;

            // Left Shift fires only in mode 18, for as long as it is held and the cooldown in
            // AstralTimer has run out. The sound plays even when no free particle is found.
            if(GameObjects[0].AstralTimer <= 0)
            {
                if(CurrentKeyboardState.IsKeyDown(Keys.LeftShift) && GameMode == 18)
                {
                    PlaceBullet();
                    Shoot.Play();
                }
            }
            // B and W are edge-triggered and do nothing while the same effect is still running, so
            // effects never stack and a held key uses only one item.
            if (CurrentKeyboardState.IsKeyDown(Keys.B) && PreviousKeyboardState.IsKeyUp(Keys.B))
            {
                if (BiblesGathered > 0 && BibleTimer <= 0)
                {
                    BiblesGathered--;
                    BibleTimer = 7000;
                }
            }
            if (CurrentKeyboardState.IsKeyDown(Keys.W) && PreviousKeyboardState.IsKeyUp(Keys.W))
            {
                if (WingsGathered > 0 && WingsTimer <= 0)
                {
                    WingsGathered--;
                    WingsTimer = 10000;
                }
            }

            // Right with Left, or A with D, cancels movement. Mixed pairs such as Right with A are
            // not caught: both branches then run, X ends unchanged and the player faces left.
            if (CurrentKeyboardState.IsKeyDown(Keys.Right) && CurrentKeyboardState.IsKeyDown(Keys.Left))
            {
                OppositeKeys = true;
            }
            if (CurrentKeyboardState.IsKeyDown(Keys.A) && CurrentKeyboardState.IsKeyDown(Keys.D))
            {
                OppositeKeys = true;
            }

            if (OppositeKeys == false)
            {
                // Each held direction moves X by Speed, 4 pixels for the player; walls are
                // resolved afterwards in CheckObjectCollision.
                if (CurrentKeyboardState.IsKeyDown(Keys.Right) || CurrentKeyboardState.IsKeyDown(Keys.D))
                {
                    GameObjects[0].Moving = true;
                    GameObjects[0].Direction = false;
                    GameObjects[0].X += GameObjects[0].Speed;
                }
                if (CurrentKeyboardState.IsKeyDown(Keys.Left) || CurrentKeyboardState.IsKeyDown(Keys.A))
                {
                    GameObjects[0].Moving = true;
                    GameObjects[0].Direction = true;
                    GameObjects[0].X -= GameObjects[0].Speed;
                }
            }
            // R forces Hearts to 0, which makes GameProcessing start the death fade and so rebuild
            // the level. With the cross taken, its song is stopped first.
            if (CurrentKeyboardState.IsKeyDown(Keys.R))
            {
                Hearts = 0;
                if (CrossGet)
                    MediaPlayer.Stop();
            }
            // Enter closes a shown letter and restarts that level's song, which the letter pickup
            // had replaced.
            if (CurrentKeyboardState.IsKeyDown(Keys.Enter))
            {
                if (ShowLetter)
                {
                    ShowLetter = false;
                    if (GameMode == 4)
                    {
                        
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level1);
                    }
                    if (GameMode == 5)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level2);
                    }
                    if (GameMode == 6)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level3);
                    }
                    if (GameMode == 7)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level4);
                    }
                    if (GameMode == 8)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level5);
                    }
                    if (GameMode == 9)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level6);
                    }
                    if (GameMode == 10)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level7);
                    }
                    if (GameMode == 11)
                    {
                        MediaPlayer.Stop();
                        MediaPlayer.Play(Level8);
                    }
                }
            }

            // CheckJumpStatus returns true when standing on ground, so Jumping is set only while
            // the player is in the air, and the renderer shows the jump sprite then.
            if (!CheckJumpStatus(GameObjects[0]))
            {
                GameObjects[0].Jumping = true;
            }
            else
            {
                GameObjects[0].Jumping = false;
            }

            // Without wings, a jump needs ground under the player. With wings, each held update
            // resets VerticalSpeed to −4.5, which after gravity's 0.1 truncates to a steady 4
            // pixels up per update. A chasing greed in range blocks jumping in both cases.
            if (CurrentKeyboardState.IsKeyDown(Keys.Space) && GreedSighted == false) // Jumping. . .
            {
                if (WingsTimer <= 0)
                {
                    if (CheckJumpStatus(GameObjects[0]))
                    {
                        GameObjects[0].VerticalSpeed = -4.5f;
                    }
                }
                else
                {
                    GameObjects[0].VerticalSpeed = -4.5f;

                }
            }
        }
        /// <summary>
        /// Runs the behaviour of every active object type that has one, using distance boxes around
        /// the player's top-left corner. Several static types use Direction only as a one-way
        /// triggered flag: setting it makes the renderer switch from RightStillArt to LeftStillArt.
        /// A new Random is made on each call.
        /// </summary>
        private void ObjectAI(GameTime gameTime)
        {
            Random r = new Random();
            // Cleared first, so only a greed chasing during this update can set it.
            GreedSighted = false;
            for (int i = 0; i < 200; i++)
            {
                // Type 9: while the player is inside its 100-pixel box, it has a 1 % chance per
                // update to switch to its triggered look and play Shock, which happens once.
                if (GameObjects[i].Type == 9 && GameObjects[i].Active)
                {
                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 100 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (r.Next(0, 100) > 98)
                        {
                            if (!GameObjects[i].Direction)
                            {
                                GameObjects[i].Direction = true;
                                Shock.Play();
                            }
                        }

                    }
                }

                // Type 10 flips Direction every 80 ms, alternating between its two still images.
                // While the player is within 100 pixels it croaks with a 2 % chance per update
                // (only a roll of 49 out of 0–49).
                if (GameObjects[i].Type == 10 && GameObjects[i].Active)
                {
                    GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                    if (GameObjects[i].ElapsedTime >= 80)
                    {
                        GameObjects[i].ElapsedTime = 0;
                        if (GameObjects[i].Direction)
                        {
                            GameObjects[i].Direction = false;
                        }
                        else
                        {
                            GameObjects[i].Direction = true;
                        }
                    }

                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 100 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (r.Next(0, 50) > 48)
                        {
                            Frog.Play();
                        }
                    }
                }

                // Type 11 chaser. Once Moving, it runs straight at 5 pixels per update and
                // advances a frame every 60 ms. It vanishes when the player leaves its 300-pixel
                // box or after it has chased for more than 10000 ms.
                if (GameObjects[i].Type == 11 && GameObjects[i].Active)
                {
                    if (GameObjects[i].Moving)
                    {
                        if (GameObjects[0].X > GameObjects[i].X - 300 && GameObjects[0].X < GameObjects[i].X + 300 && GameObjects[0].Y > GameObjects[i].Y - 300 && GameObjects[0].Y < GameObjects[i].Y + 300)
                        {
                            GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                            if (GameObjects[i].ElapsedTime > 60)
                            {
                                GameObjects[i].ElapsedTime = 0;
                                GameObjects[i].AnimationIndex += 1;
                                if (GameObjects[i].AnimationIndex >= GameObjects[i].RightAnimationNumbers)
                                {
                                    GameObjects[i].AnimationIndex = 0;
                                }
                            }

                            if (!GameObjects[i].Direction)
                            {
                                GameObjects[i].X += GameObjects[i].Speed;
                            }
                            else
                            {
                                GameObjects[i].X -= GameObjects[i].Speed;
                            }

                            // Here AstralTimer counts this object's chase time; for the player the
                            // same field is the shot cooldown.
                            GameObjects[i].AstralTimer += gameTime.ElapsedGameTime.Milliseconds;
                            if (GameObjects[i].AstralTimer > 10000)
                            {
                                GameObjects[i].Active = false;
                            }
                        }
                        else
                        {
                            GameObjects[i].Active = false;
                        }
                    }


                    // Within 100 pixels, a resting chaser sets off at once toward the player's
                    // side. Within 170 pixels, it sets off with a 0.5 % chance per update (a roll
                    // of 199 out of 0–199).
                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 100 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (!GameObjects[i].Moving)
                        {
                            if (GameObjects[0].X < GameObjects[i].X)
                            {
                                GameObjects[i].Direction = true;
                                GameObjects[i].Moving = true;
                            }
                            if (GameObjects[0].X > GameObjects[i].X)
                            {
                                GameObjects[i].Direction = false;
                                GameObjects[i].Moving = true;
                            }
                            Yell1.Play();
                        }
                    }
                    if (GameObjects[0].X > GameObjects[i].X - 170 && GameObjects[0].X < GameObjects[i].X + 170 && GameObjects[0].Y > GameObjects[i].Y - 170 && GameObjects[0].Y < GameObjects[i].Y + 170)
                    {
                        if (!GameObjects[i].Moving)
                        {
                            if (r.Next(0, 200) > 198)
                            {
                                if (GameObjects[0].X < GameObjects[i].X)
                                {
                                    GameObjects[i].Direction = true;
                                    GameObjects[i].Moving = true;
                                }
                                if (GameObjects[0].X > GameObjects[i].X)
                                {
                                    GameObjects[i].Direction = false;
                                    GameObjects[i].Moving = true;
                                }
                                Yell1.Play();
                            }
                        }
                    }
                }

                if (GameObjects[i].Type == 14 && GameObjects[i].Active)
                {
                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 100 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (r.Next(0, 50) > 48)
                        {
                            if (!GameObjects[i].Direction)
                            {
                                GameObjects[i].Direction = true;
                                Shock.Play();
                            }
                        }
                    }
                }

                // Type 15 riser: once triggered, it climbs 4 pixels per update and advances a
                // frame every 90 ms. It is removed when it passes the top of the map or the player
                // leaves its 400-pixel box.
                if (GameObjects[i].Type == 15 && GameObjects[i].Active)
                {
                    if (GameObjects[i].Moving)
                    {
                        if (GameObjects[0].X > GameObjects[i].X - 400 && GameObjects[0].X < GameObjects[i].X + 400 && GameObjects[0].Y > GameObjects[i].Y - 400 && GameObjects[0].Y < GameObjects[i].Y + 400)
                        {
                            GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                            if (GameObjects[i].ElapsedTime > 90)
                            {
                                GameObjects[i].ElapsedTime = 0;
                                GameObjects[i].AnimationIndex += 1;
                                if (GameObjects[i].AnimationIndex >= GameObjects[i].RightAnimationNumbers)
                                {
                                    GameObjects[i].AnimationIndex = 0;
                                }
                            }
                            GameObjects[i].Y -= GameObjects[i].Speed;

                            if (GameObjects[i].Y < 0)
                            {
                                GameObjects[i].Active = false;
                            }
                        }
                        else
                        {
                            GameObjects[i].Active = false;
                        }
                    }

                    // Triggers when the player is within 100 pixels sideways and between 400
                    // pixels above and 100 below it, so passing underneath sets it off.
                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 400 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (!GameObjects[i].Moving)
                        {
                            Groan1.Play();
                            GameObjects[i].Moving = true;
                        }
                    }
                }

                // Type 17 acts only while the player is within 150 pixels. It animates every 150
                // ms, wails with a 0.5 % chance, reverses with a 9 % chance per update, and drifts
                // 2 pixels per update, so its path is a random wander.
                if (GameObjects[i].Type == 17 && GameObjects[i].Active)
                {
                    if (GameObjects[i].Moving)
                    {
                        if (GameObjects[0].X > GameObjects[i].X - 150 && GameObjects[0].X < GameObjects[i].X + 150 && GameObjects[0].Y > GameObjects[i].Y - 150 && GameObjects[0].Y < GameObjects[i].Y + 150)
                        {
                            GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                            if (GameObjects[i].ElapsedTime > 150)
                            {
                                GameObjects[i].ElapsedTime = 0;
                                GameObjects[i].AnimationIndex += 1;
                                if (GameObjects[i].AnimationIndex >= GameObjects[i].RightAnimationNumbers)
                                {
                                    GameObjects[i].AnimationIndex = 0;
                                }
                            }

                            if (r.Next(0, 200) > 198)
                            {
                                Ghastly.Play();
                            }

                            if (r.Next(0, 100) > 90)
                            {
                                if (GameObjects[i].Direction)
                                    GameObjects[i].Direction = false;
                                else
                                    GameObjects[i].Direction = true;
                            }

                            if (!GameObjects[i].Direction)
                            {
                                GameObjects[i].X += GameObjects[i].Speed;
                            }
                            else
                            {
                                GameObjects[i].X -= GameObjects[i].Speed;
                            }
                        }
                    }
                }

                if (GameObjects[i].Type == 19 && GameObjects[i].Active)
                {
                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 100 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (r.Next(0, 50) > 48)
                        {
                            if (!GameObjects[i].Direction)
                            {
                                GameObjects[i].Direction = true;
                                Shock.Play();
                            }
                        }
                    }
                }

                // Type 21: only objects with Speed 0 react. While the player is within 100 pixels
                // they have about a 1-in-120 chance per update to switch to the triggered look and
                // yell, which happens once.
                if (GameObjects[i].Type == 21 && GameObjects[i].Active)
                {
                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 100 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (r.Next(0, 120) > 118)
                        {
                            if (!GameObjects[i].Direction && GameObjects[i].Speed == 0)
                            {
                                GameObjects[i].Direction = true;
                                Yell1.Play();
                            }
                        }
                    }
                }

                // Type 23 repeats type 15's behaviour exactly.
                if (GameObjects[i].Type == 23 && GameObjects[i].Active)
                {
                    if (GameObjects[i].Moving)
                    {
                        if (GameObjects[0].X > GameObjects[i].X - 400 && GameObjects[0].X < GameObjects[i].X + 400 && GameObjects[0].Y > GameObjects[i].Y - 400 && GameObjects[0].Y < GameObjects[i].Y + 400)
                        {
                            GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                            if (GameObjects[i].ElapsedTime > 90)
                            {
                                GameObjects[i].ElapsedTime = 0;
                                GameObjects[i].AnimationIndex += 1;
                                if (GameObjects[i].AnimationIndex >= GameObjects[i].RightAnimationNumbers)
                                {
                                    GameObjects[i].AnimationIndex = 0;
                                }
                            }
                            GameObjects[i].Y -= GameObjects[i].Speed;

                            if (GameObjects[i].Y < 0)
                            {
                                GameObjects[i].Active = false;
                            }
                        }
                        else
                        {
                            GameObjects[i].Active = false;
                        }
                    }

                    if (GameObjects[0].X > GameObjects[i].X - 100 && GameObjects[0].X < GameObjects[i].X + 100 && GameObjects[0].Y > GameObjects[i].Y - 400 && GameObjects[0].Y < GameObjects[i].Y + 100)
                    {
                        if (!GameObjects[i].Moving)
                        {
                            Groan1.Play();
                            GameObjects[i].Moving = true;
                        }
                    }
                }

                // Type 26 greed: while chasing with the player inside its 300-pixel box, it runs
                // at 3 pixels per update, animates every 120 ms and sets GreedSighted. When the
                // player leaves the box it stops but stays in place, and it can be triggered
                // again.
                if (GameObjects[i].Type == 26 && GameObjects[i].Active)
                {
                    if (GameObjects[i].Moving)
                    {
                        if (GameObjects[0].X > GameObjects[i].X - 300 && GameObjects[0].X < GameObjects[i].X + 300 && GameObjects[0].Y > GameObjects[i].Y - 300 && GameObjects[0].Y < GameObjects[i].Y + 300)
                        {
                            GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                            GreedSighted = true;
                            if (GameObjects[i].ElapsedTime > 120)
                            {
                                GameObjects[i].ElapsedTime = 0;
                                GameObjects[i].AnimationIndex += 1;
                                if (GameObjects[i].AnimationIndex >= GameObjects[i].RightAnimationNumbers)
                                {
                                    GameObjects[i].AnimationIndex = 0;
                                }
                            }
                            if (!GameObjects[i].Direction)
                            {
                                GameObjects[i].X += GameObjects[i].Speed;
                            }
                            else
                            {
                                GameObjects[i].X -= GameObjects[i].Speed;
                            }
                            GameObjects[i].AstralTimer += gameTime.ElapsedGameTime.Milliseconds;
                        } else
                        {
                            GameObjects[i].Moving = false;
                        }
                    }

                    // A resting greed starts only when the player is within 120 pixels sideways
                    // and 30 vertically, roughly on the same floor; it screeches as it starts.
                    if (GameObjects[0].X > GameObjects[i].X - 120 && GameObjects[0].X < GameObjects[i].X + 120 && GameObjects[0].Y > GameObjects[i].Y - 30 && GameObjects[0].Y < GameObjects[i].Y + 30)
                    {
                        if (!GameObjects[i].Moving)
                        {
                            if (GameObjects[0].X < GameObjects[i].X)
                            {
                                GameObjects[i].Direction = true;
                                GameObjects[i].Moving = true;
                            }
                            if (GameObjects[0].X > GameObjects[i].X)
                            {
                                GameObjects[i].Direction = false;
                                GameObjects[i].Moving = true;
                            }
                            GreedScreech.Play();
                        }
                    }
                }

                // Type 27 attacker: once moving, it never stops. Each update it turns toward the
                // player (the +16 on both sides cancels, so X is compared directly), walks 2
                // pixels, animates every 240 ms, and hops at −5.5 with a 0.9 % chance (rolls 991
                // to 999 out of 1000) when its vertical speed is between −1 and 1. It wakes when
                // the player comes within 200 pixels.
                if (GameObjects[i].Type == 27 && GameObjects[i].Active)
                {
                    if (GameObjects[i].Moving)
                    {
                        GameObjects[i].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
                        if (GameObjects[i].ElapsedTime > 240)
                        {
                            GameObjects[i].ElapsedTime = 0;
                            GameObjects[i].AnimationIndex += 1;
                            if (GameObjects[i].AnimationIndex >= GameObjects[i].RightAnimationNumbers)
                            {
                                GameObjects[i].AnimationIndex = 0;
                            }
                        }

                        if (r.Next(0, 1000) > 990)
                        {
                            if (GameObjects[i].VerticalSpeed > -1 && GameObjects[i].VerticalSpeed < 1)
                            {
                                GameObjects[i].VerticalSpeed = -5.5f;
                            }
                        }

                        if (!GameObjects[i].Direction)
                        {
                            GameObjects[i].X += GameObjects[i].Speed;
                        }
                        else
                        {
                            GameObjects[i].X -= GameObjects[i].Speed;
                        }

                        if (GameObjects[i].X + 16 > GameObjects[0].X + 16)
                        {
                            GameObjects[i].Direction = true;
                        }
                        else
                        {
                            GameObjects[i].Direction = false;
                        }

                    }

                    if (GameObjects[0].X > GameObjects[i].X - 200 && GameObjects[0].X < GameObjects[i].X + 200 && GameObjects[0].Y > GameObjects[i].Y - 200 && GameObjects[0].Y < GameObjects[i].Y + 200)
                    {
                        if (!GameObjects[i].Moving)
                        {
                            if (GameObjects[0].X < GameObjects[i].X)
                            {
                                GameObjects[i].Direction = true;
                                GameObjects[i].Moving = true;
                            }
                            if (GameObjects[0].X > GameObjects[i].X)
                            {
                                GameObjects[i].Direction = false;
                                GameObjects[i].Moving = true;
                            }
                        }
                    }
                }


            }
        }

        /// <summary>
        /// Shows timed captions for the current level, using the ElapsedTime clock that GenerateMap
        /// resets, so captions replay after every restart. RenderMap calls it, so it runs once per
        /// draw.
        /// </summary>
        private void DisplayInstructions(GameTime gameTime)
        {
            // The clock stops growing once it reaches 90000 ms, which is past the last caption
            // window, so it cannot overflow during a long level.
            if (ElapsedTime < 90000)
                ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;

            // Mode 4's tutorial has 15 captions, each shown for 4 s with a 2 s gap, running from 1
            // s to 89 s.
            if (GameMode == 4)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "USE A AND D TO MOVE LEFT AND RIGHT, OR THE ARROW KEYS", new Vector2(512 - ((GameFont2.MeasureString("USE A AND D TO MOVE LEFT AND RIGHT, OR THE ARROW KEYS")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 7000 && ElapsedTime < 11000)
                {
                    spriteBatch.DrawString(GameFont2, "PRESS SPACE TO JUMP", new Vector2(512 - ((GameFont2.MeasureString("PRESS SPACE TO JUMP")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 13000 && ElapsedTime < 17000)
                {
                    spriteBatch.DrawString(GameFont2, "FIND PICKAXES TO GATHER BLOCKS", new Vector2(512 - ((GameFont2.MeasureString("FIND PICKAXES TO GATHER BLOCKS")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 19000 && ElapsedTime < 23000)
                {
                    spriteBatch.DrawString(GameFont2, "RIGHT CLICK ON A BLOCK TO REMOVE IT", new Vector2(512 - ((GameFont2.MeasureString("RIGHT CLICK ON A BLOCK TO REMOVE IT")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 25000 && ElapsedTime < 29000)
                {
                    spriteBatch.DrawString(GameFont2, "LEFT CLICK TO PLACE A BLOCK", new Vector2(512 - ((GameFont2.MeasureString("LEFT CLICK TO PLACE A BLOCK")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 31000 && ElapsedTime < 35000)
                {
                    spriteBatch.DrawString(GameFont2, "IN EACH NETHER OF YOUR MIND YOU MUST FIND THREE THINGS", new Vector2(512 - ((GameFont2.MeasureString("IN EACH NETHER OF YOUR MIND YOU MUST FIND THREE THINGS")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 37000 && ElapsedTime < 41000)
                {
                    spriteBatch.DrawString(GameFont2, "A LETTER FROM THE BELOVED. . .", new Vector2(512 - ((GameFont2.MeasureString("A LETTER FROM THE BELOVED. . .")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 43000 && ElapsedTime < 47000)
                {
                    spriteBatch.DrawString(GameFont2, "A BOX OF ABOMINATIONS. . .", new Vector2(512 - ((GameFont2.MeasureString("A BOX OF ABOMINATIONS. . .")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 49000 && ElapsedTime < 53000)
                {
                    spriteBatch.DrawString(GameFont2, "AND THE KEY UNTO THE NEXT NETHER", new Vector2(512 - ((GameFont2.MeasureString("AND THE KEY UNTO THE NEXT NETHER")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 55000 && ElapsedTime < 59000)
                {
                    spriteBatch.DrawString(GameFont2, "THEN FIND THE LOCKED DOOR AND PROCEED DEEPER INTO YOUR MIND", new Vector2(512 - ((GameFont2.MeasureString("THEN FIND THE LOCKED DOOR AND PROCEED DEEPER INTO YOUR MIND")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 61000 && ElapsedTime < 65000)
                {
                    spriteBatch.DrawString(GameFont2, "YOU WILL ALSO NEED FOOD TO SURVIVE", new Vector2(512 - ((GameFont2.MeasureString("YOU WILL ALSO NEED FOOD TO SURVIVE")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 67000 && ElapsedTime < 71000)
                {
                    spriteBatch.DrawString(GameFont2, "GATHER THE LOAVES TO COLLECT FOOD", new Vector2(512 - ((GameFont2.MeasureString("GATHER THE LOAVES TO COLLECT FOOD")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 73000 && ElapsedTime < 77000)
                {
                    spriteBatch.DrawString(GameFont2, "PRESS R AT ANY TIME TO RESTART THE LEVEL", new Vector2(512 - ((GameFont2.MeasureString("PRESS R AT ANY TIME TO RESTART THE LEVEL")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 79000 && ElapsedTime < 83000)
                {
                    spriteBatch.DrawString(GameFont2, "PRESS W TO USE GATHERED WINGS, WHICH ALLOW YOU TO FLY", new Vector2(512 - ((GameFont2.MeasureString("PRESS W TO USE GATHERED WINGS, WHICH ALLOW YOU TO FLY")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 85000 && ElapsedTime < 89000)
                {
                    spriteBatch.DrawString(GameFont2, "GO NOW. . . NO DANGERS LURK HERE", new Vector2(512 - ((GameFont2.MeasureString("GO NOW. . . NO DANGERS LURK HERE")).Length() / 2), 430), Color.Red);
                }
            }
            if (GameMode == 5)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "FEAR! FEAR FOR YOUR LIFE!", new Vector2(512 - ((GameFont2.MeasureString("FEAR! FEAR FOR YOUR LIFE!")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 7000 && ElapsedTime < 11000)
                {
                    spriteBatch.DrawString(GameFont2, "THE WATCHER LURKS. . . DESIRING TO FIND YOU", new Vector2(512 - ((GameFont2.MeasureString("THE WATCHER LURKS. . . DESIRING TO FIND YOU")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 13000 && ElapsedTime < 17000)
                {
                    spriteBatch.DrawString(GameFont2, "DO NOT LET HIM TOUCH YOU, LEST YOU PERISH", new Vector2(512 - ((GameFont2.MeasureString("DO NOT LET HIM TOUCH YOU, LEST YOU PERISH")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 19000 && ElapsedTime < 23000)
                {
                    spriteBatch.DrawString(GameFont2, "USE GATHERED HOLY BOOKS BY PRESSING B", new Vector2(512 - ((GameFont2.MeasureString("USE GATHERED HOLY BOOKS BY PRESSING B")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 25000 && ElapsedTime < 29000)
                {
                    spriteBatch.DrawString(GameFont2, "THEY WILL LIGHT THE WAY. . .", new Vector2(512 - ((GameFont2.MeasureString("THEY WILL LIGHT THE WAY. . .")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 6)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "HE'S SEEKING YOU. . . YOUR VERY SOUL", new Vector2(512 - ((GameFont2.MeasureString("HE'S SEEKING YOU. . . YOUR VERY SOUL")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 7)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "DARKNESS WILL TAKE YOU HERE", new Vector2(512 - ((GameFont2.MeasureString("DARKNESS WILL TAKE YOU HERE")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 8)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "BEWARE THE SPIKES. . . THEY SHALL TAKE YOU", new Vector2(512 - ((GameFont2.MeasureString("BEWARE THE SPIKES. . . THEY SHALL TAKE YOU")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 9)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "LET NOT THE SPIRITS TOUCH YOU, LEST YOU DIE", new Vector2(512 - ((GameFont2.MeasureString("LET NOT THE SPIRITS TOUCH YOU, LEST YOU DIE")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 10)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "THIS PLACE IS VOID OF HOPE", new Vector2(512 - ((GameFont2.MeasureString("THIS PLACE IS VOID OF HOPE")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 11)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "WATCH YOUR STEP", new Vector2(512 - ((GameFont2.MeasureString("WATCH YOUR STEP")).Length() / 2), 430), Color.Red);
                }
            }

            if (GameMode == 12)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "YOU HAVE REACHED YOUR JOURNEY'S END", new Vector2(512 - ((GameFont2.MeasureString("YOU HAVE REACHED YOUR JOURNEY'S END")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 7000 && ElapsedTime < 11000)
                {
                    spriteBatch.DrawString(GameFont2, "SEARCH. . . SEARCH DEEPLY", new Vector2(512 - ((GameFont2.MeasureString("SEARCH. . . SEARCH DEEPLY")).Length() / 2), 430), Color.Red);
                }
                if (ElapsedTime > 13000 && ElapsedTime < 17000)
                {
                    spriteBatch.DrawString(GameFont2, "HERE THERE IS ONLY ONE HOPE FOR ESCAPE", new Vector2(512 - ((GameFont2.MeasureString("HERE THERE IS ONLY ONE HOPE FOR ESCAPE")).Length() / 2), 430), Color.Red);
                }
            }
            if (GameMode == 18)
            {
                if (ElapsedTime > 1000 && ElapsedTime < 5000)
                {
                    spriteBatch.DrawString(GameFont2, "PRESS LEFT SHIFT", new Vector2(512 - ((GameFont2.MeasureString("PRESS LEFT SHIFT")).Length() / 2), 430), Color.Red);
                }
            }
        }

        /// <summary>
        /// Counts down the wings and Bible timers in milliseconds. The values can end slightly
        /// below 0, which is why readers test for ≤ 0.
        /// </summary>
        private void Timers(GameTime gameTime)
        {
            if (WingsTimer > 0)
            {
                WingsTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }

            if (BibleTimer > 0)
            {
                BibleTimer -= gameTime.ElapsedGameTime.Milliseconds;
            }
        }

        /// <summary>
        /// A right click spends a pickaxe to remove a block and adds it to the stock; holding the
        /// left button places stock blocks. Both work only within reach of the player and convert
        /// the mouse position to a tile index through the camera.
        /// </summary>
        private void GatherAndBuild()
        {
            if (CurrentMouseState.RightButton == ButtonState.Pressed && PreviousMouseState.RightButton == ButtonState.Released)
            {
                if (PickAxes > 0)
                {
                    // Screen point plus camera gives world pixels, and dividing by 48 gives the
                    // tile. Mouse (500, 300) with camera (1000, 2000) gives column 1500 / 48 = 31
                    // and row 2300 / 48 = 47, so the index is 31 + 4700 = 4731.
                    int GridCoordinate = (CurrentMouseState.X + CameraX) / 48 + ((CurrentMouseState.Y + CameraY) / 48) * 100;
                    if (MapTiles[GridCoordinate] > 0)
                    {
                        // Reach box: from 100 pixels left of and above the player's top-left
                        // corner to 148 pixels right of and below it, which is 100 pixels beyond
                        // the 48-pixel body on every side.
                        if (CurrentMouseState.X+CameraX > GameObjects[0].X - 100 && CurrentMouseState.X+CameraX < GameObjects[0].X + 100+48 && CurrentMouseState.Y+CameraY > GameObjects[0].Y - 100 && CurrentMouseState.Y+CameraY < GameObjects[0].Y + 100+48)
                        {
                            // Indexes 9699 and above cannot be mined, which keeps the floor rows
                            // 97 to 99 intact.
                            if (GridCoordinate < 9699)
                            {
                                MapTiles[GridCoordinate] = 0;
                                GatheredBlocks++;
                                PickAxes--;
                            }
                        }
                    }
                }
            }
            // The left button is level-triggered: holding it while dragging places one block per
            // update in each empty cell the cursor passes, until the stock runs out.
            if (CurrentMouseState.LeftButton == ButtonState.Pressed)
            {
                if (GatheredBlocks > 0)
                {
                    int GridCoordinate = (CurrentMouseState.X + CameraX) / 48 + ((CurrentMouseState.Y + CameraY) / 48) * 100;
                    // The cell under the player's centre; a block cannot be placed there, so the
                    // player's centre is never buried.
                    int PlayerCoordinate = ((GameObjects[0].X + 24) / 48 + ((GameObjects[0].Y + 24) / 48) * 100);
                    if (MapTiles[GridCoordinate] == 0 && GridCoordinate != PlayerCoordinate)
                    {
                        if (CurrentMouseState.X + CameraX > GameObjects[0].X - 100 && CurrentMouseState.X + CameraX < GameObjects[0].X + 100 + 48 && CurrentMouseState.Y + CameraY > GameObjects[0].Y - 100 && CurrentMouseState.Y + CameraY < GameObjects[0].Y + 100 + 48)
                        {
                            MapTiles[GridCoordinate] = (byte)BuildType;
                            GatheredBlocks--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hunger, paused while a letter is shown. Starting from GenerateMap's Food of 10, one unit
        /// goes every 30 s for 300 s. After that a heart is lost at 330, 360 and 390 s, and the
        /// third loss starts the death fade.
        /// </summary>
        private void ProcessFood(GameTime gameTime)
        {
            if (!ShowLetter)
            {
                FoodTimer += gameTime.ElapsedGameTime.Milliseconds;
                if (FoodTimer > 30000)
                {
                    FoodTimer = 0;
                    if (Food > 0)
                    {
                        Food--;
                    }
                    else
                    {
                        Hearts--;
                        Shock.Play();
                    }
                }
            }
        }

        /// <summary>
        /// Advances the object's animation frame every 80 ms. Both branches wrap on
        /// RightAnimationNumbers; for the player, the only object passed here, both cycles are 6
        /// frames, so the branches behave the same. The frame advances even at rest, but the
        /// renderer shows still art then.
        /// </summary>
        private void AnimateObject(GameTime gameTime, int ObjectReference)
        {
            GameObjects[ObjectReference].ElapsedTime += gameTime.ElapsedGameTime.Milliseconds;
            if (GameObjects[ObjectReference].ElapsedTime > 80)
            {
                GameObjects[ObjectReference].ElapsedTime = 0;
                if (!GameObjects[ObjectReference].Direction) // not facing left
                {
                    GameObjects[ObjectReference].AnimationIndex += 1;
                    if (GameObjects[ObjectReference].AnimationIndex >= GameObjects[ObjectReference].RightAnimationNumbers)
                    {
                        GameObjects[ObjectReference].AnimationIndex = 0;
                    }
                }
                else
                {
                    GameObjects[ObjectReference].AnimationIndex += 1;
                    if (GameObjects[ObjectReference].AnimationIndex >= GameObjects[ObjectReference].RightAnimationNumbers)
                    {
                        GameObjects[ObjectReference].AnimationIndex = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether the object stands on ground. The probe is the tile under (X + 24, Y +
        /// 50): the body's centre column, 2 pixels below its 48-pixel height. For example, Y = 436
        /// gives row 486 / 48 = 10, and if that tile is solid the object can jump.
        /// </summary>
        private bool CheckJumpStatus(GameObject Object)
        {
            bool CanJump = false;

            int X = Object.X + 24;
            int Y = Object.Y + 50;
            int GridCoordinates = ((X / 48) + ((Y / 48) * 100));

            if (!TileFailsafe(GridCoordinates, 22, 0, 10000))
            {
                if (MapTiles[GridCoordinates] > 0)
                {
                    CanJump = true;
                }

                X = Object.X + 24;
                Y = Object.Y + 50;
                GridCoordinates = ((X / 48) + ((Y / 48) * 100));

                if (MapTiles[GridCoordinates] > 0)
                {
                    CanJump = true;
                }
            }

            // Falling faster than 1 pixel per update counts as airborne even if the probe tile is
            // solid, so a fast fall grants no jump until the landing resets the speed.
            if (Object.VerticalSpeed > 1.0f)
            {
                CanJump = false;
            }


            return CanJump;
        }

        /// <summary>
        /// Adds gravity to the object's VerticalSpeed, capped at 16, and returns the position after
        /// one update of fall. The caller writes that position back and then resolves collisions.
        /// </summary>
        private Vector2 RunGravity(GameObject Object)
        {
            Object.VerticalSpeed += GravityStrength;
            if (Object.VerticalSpeed > TerminalVelocity)
            {
                Object.VerticalSpeed = TerminalVelocity;
            }
            // The cast truncates toward zero, so speeds between −1 and 1 move nothing. From rest,
            // roughly the first ten updates move 0 pixels, and then 1 pixel per update until the
            // speed reaches 2.
            return new Vector2(Object.X, Object.Y + (int)Object.VerticalSpeed);
        }

        /// <summary>
        /// Keeps an object inside the map and out of solid tiles. It checks four probe points of
        /// the body against the same points at the previous position: bottom-left (X + 12, Y + 43),
        /// bottom-right (X + 35, Y + 43), top-left (X + 12, Y + 5) and top-right (X + 35, Y + 5).
        /// It returns the corrected X and Y, with Z = 0 if the object landed or hit a ceiling and
        /// 100 otherwise; callers test Z &lt; 50.
        /// </summary>
        private Vector3 CheckObjectCollision(GameObject Object)
        {
            Vector3 Status = new Vector3(0, 0, 100);

            Status.X = Object.X;
            Status.Y = Object.Y;

            // Clamps the top-left corner to 0..4752 on both axes. The furthest probe, (4752 + 35,
            // 4752 + 43), is in column 99, row 99, so every probe index stays within 0..9999.
            if (Status.X + 48 > ((MapWidth * 48) - 1)) // keep inside the map
            {
                Status.X = ((MapWidth * 48) - 48);
            }
            else
            {
                if (Status.X < 0)
                {
                    Status.X = 0;
                }
            }

            if (Status.Y + 48 > ((MapHeight * 48) - 1)) // keep inside the map
            {
                Status.Y = ((MapHeight * 48) - 48);
            }
            else
            {
                if (Status.Y < 0)
                {
                    Status.Y = 0;
                }
            }

            Object.X = (int)Status.X;
            Object.Y = (int)Status.Y;

            int X = Object.X + 12;
            int Y = Object.Y + 43;

            int PX = Object.PX + 12;
            int PY = Object.PY + 43;

            bool HitWallOnLeft = false;
            bool HitWallOnRight = false;

            int Cell = ((X / 48) + ((Y / 48) * 100));
            // The previous cell uses the old X with the current Y, so only horizontal motion is
            // compared. A difference of exactly one column shows which side the object entered the
            // wall from.
            int PreviousCell = ((PX / 48) + ((Y / 48) * 100));

            if (MapTiles[Cell] > 0)
            {
                // The left probe has moved one column left into a wall, so X snaps to the previous
                // column's left edge, and HitWallOnLeft subtracts 12 at the end. Moving left from
                // column 5 into a solid column 4 gives 5 × 48 − 12 = 228, which puts the probe X +
                // 12 on pixel 240, the first pixel of column 5.
                if ((PreviousCell - Cell) == 1)
                {
                    Status.X = (PreviousCell % 100) * 48;
                    HitWallOnLeft = true;
                }

                X = (int)Status.X;
                Cell = ((X / 48) + ((Y / 48) * 100));

                // Landing applies only while moving down, so a wall touched while rising does not
                // lift the object onto it.
                if (Object.Y > Object.PY)
                {
                    if (MapTiles[Cell] > 0)
                    {
                        // This lands the body on top of the solid cell. The tile row above
                        // (Cell - 100) gives the pixel row, plus 4, which sets the feet on
                        // the floor. E.g. a solid tile in row 10 puts Y at 9 × 48 + 4 = 436.
                        Status.Y = (((Cell - 100) / 100) * 48) + 4;
                        Status.Z = 0;
                    }
                }
            }

            X = Object.X + 35;
            Y = Object.Y + 43;

            PX = Object.PX + 35;
            PY = Object.PY + 43;

            Cell = ((X / 48) + ((Y / 48) * 100));
            PreviousCell = ((PX / 48) + ((Y / 48) * 100));

            if (MapTiles[Cell] > 0)
            {
                // The right probe has moved one column right into a wall, so X snaps to the
                // previous column's left edge, and HitWallOnRight adds 12 later. From column 4
                // into a solid column 5 that gives 4 × 48 + 12 = 204, which puts the probe X + 35
                // on pixel 239, the last pixel of column 4.
                if ((Cell - PreviousCell) == 1)
                {
                    Status.X = (PreviousCell % 100) * 48;
                    HitWallOnRight = true;
                }

                X = (int)Status.X + 36;
                Cell = ((X / 48) + ((Y / 48) * 100));

                // After a push from a right wall, the bottom-right probe does not land the object,
                // so pressing into a wall does not snap it onto the wall's top.
                if (!HitWallOnRight)
                {
                    if (Object.Y > Object.PY)
                    {
                        if (MapTiles[Cell] > 0)
                        {
                            Status.Y = (((Cell - 100) / 100) * 48) + 4;
                            Status.Z = 0;
                        }
                    }
                }
            }

            
            // The head probes mirror the feet: walls push the same way, and moving up into a solid
            // tile puts the object just below it.
            X = Object.X + 12;
            Y = Object.Y + 5;

            PX = Object.PX + 12;
            PY = Object.PY + 5;

            Cell = ((X / 48) + ((Y / 48) * 100));
            PreviousCell = ((PX / 48) + ((Y / 48) * 100));

            if (MapTiles[Cell] > 0)
            {
                if ((PreviousCell - Cell) == 1)
                {
                    Status.X = (PreviousCell % 100) * 48;
                    HitWallOnLeft = true;
                }

                X = (int)Status.X;
                Cell = ((X / 48) + ((Y / 48) * 100));

                if (Object.Y < Object.PY)
                {
                    if (MapTiles[Cell] > 0)
                    {
                        // Places the head below the ceiling: the row under the ceiling tile, times
                        // 48, minus 4. A ceiling tile in row 5 gives 6 × 48 − 4 = 284, so the head
                        // probe at Y + 5 = 289 is in row 6, and Z = 0 stops the rise.
                        Status.Y = (((Cell + 100) / 100) * 48) -4;
                        Status.Z = 0;
                    }
                }
            }


            X = Object.X + 35;
            Y = Object.Y + 5;

            PX = Object.PX + 35;
            PY = Object.PY + 5;

            Cell = ((X / 48) + ((Y / 48) * 100));
            PreviousCell = ((PX / 48) + ((Y / 48) * 100));

            if (MapTiles[Cell] > 0)
            {
                if ((Cell - PreviousCell) == 1)
                {
                    Status.X = (PreviousCell % 100) * 48;
                    HitWallOnRight = true;
                    X = (int)Status.X;
                }

                Cell = ((X / 48) + ((Y / 48) * 100));

                if (Object.Y < Object.PY)
                {
                    if (MapTiles[Cell] > 0)
                    {

                        Status.Y = (((Cell + 100) / 100) * 48) -4;
                        Status.Z = 0;
                    }
                }
            }







            // The ±12 matches the probe offsets, so after a push the probe, not the body's edge,
            // sits on the boundary of the free column.
            if (HitWallOnLeft)
            {
                Status.X -= 12;
            }
            if (HitWallOnRight)
            {
                Status.X += 12;
            }




            return Status;
        }

        /// <summary>
        /// Stores the position of each active object before anything moves this update.
        /// CheckObjectCollision needs these to know which way a probe crossed a tile edge, so this
        /// must run first in GameProcessing.
        /// </summary>
        private void EstablishObjectPreviousPositions()
        {
            for (int i = 0; i < 200; i++)
            {
                if (GameObjects[i].Active)
                {
                    GameObjects[i].PX = GameObjects[i].X;
                    GameObjects[i].PY = GameObjects[i].Y;
                }
            }
        }

        /// <summary>
        /// Applies gravity and then tile collision to the player and handles fall damage. It then
        /// does the same for other active objects, except types 15, 17 and 23, which move
        /// vertically on their own or float.
        /// </summary>
        private void GravityAndCollisionCheck()
        {
            Vector2 GravityStatus = RunGravity(GameObjects[0]);

            GameObjects[0].X = (int)GravityStatus.X;
            GameObjects[0].Y = (int)GravityStatus.Y;

            Vector3 CollisionStatus = CheckObjectCollision(GameObjects[0]);

            GameObjects[0].X = (int)CollisionStatus.X;
            GameObjects[0].Y = (int)CollisionStatus.Y;
            
            // Z < 50 means the player landed or hit a ceiling this update. Landing at a speed of
            // 8.3 or more costs a heart, or 12 or more while wings are active, unless the cross is
            // held. From rest, the speed reaches 8.3 after about 83 updates and roughly 312 pixels
            // of fall, about six and a half tiles.
            if (CollisionStatus.Z < 50)
            {
                if (WingsTimer <= 0)
                {
                    if (GameObjects[0].VerticalSpeed >= 8.3f && !CrossGet)
                    {
                        Hearts--;
                        Shock.Play();
                    }
                }
                else
                {
                    if (GameObjects[0].VerticalSpeed >= 12f && !CrossGet)
                    {
                        Hearts--;
                        Shock.Play();
                    }
                }

                // The speed is set to Z, which is 0, so the object stops instead of carrying its
                // fall speed into the next update.
                GameObjects[0].VerticalSpeed = CollisionStatus.Z;
            }

            for (int i = 1; i < 200; i++)
            {
                if (GameObjects[i].Active && GameObjects[i].Type != 15 && GameObjects[i].Type != 17 && GameObjects[i].Type != 23)
                {
                    GravityStatus = RunGravity(GameObjects[i]);

                    GameObjects[i].X = (int)GravityStatus.X;
                    GameObjects[i].Y = (int)GravityStatus.Y;

                    CollisionStatus = CheckObjectCollision(GameObjects[i]);

                    GameObjects[i].X = (int)CollisionStatus.X;
                    GameObjects[i].Y = (int)CollisionStatus.Y;

                    if (CollisionStatus.Z < 50)
                    {
                        GameObjects[i].VerticalSpeed = CollisionStatus.Z;
                    }
                }
            }
        }

        /// <summary>
        /// Handles the player touching other active objects. Contact means the player's centre
        /// point (X + 24, Y + 24) lies strictly inside the other object's 48 × 48 box. Each type
        /// applies its effect; pickups set Removed so the object is deactivated after the checks,
        /// while hazards such as spikes and greeds stay active.
        /// </summary>
        private void CollidingWithOtherObjects()
        {
            for (int i = 1; i < 200; i++)
            {
                if (GameObjects[i].Active)
                {
                    if (GameObjects[0].X + 24 > GameObjects[i].X && GameObjects[0].X + 24 < GameObjects[i].X + 48 && GameObjects[0].Y + 24 > GameObjects[i].Y && GameObjects[0].Y + 24 < GameObjects[i].Y + 48)
                    {
                        bool Removed = false;

                        if (GameObjects[i].Type == 0)
                        {
                            // Food gives 2, or 4 in mode 17.
                            if (GameMode != 17)
                                Food += 2;
                            else
                                Food += 4;
                            FoodGet.Play();
                            Removed = true;
                        }

                        // Sets Letter, opens the letter screen, and plays the good letter song, or
                        // the bad one in mode 9. Enter in MoveThePlayer resumes the level song.
                        if (GameObjects[i].Type == 1)
                        {
                            Letter = true;
                            ShowLetter = true;
                            MediaPlayer.Stop();
                            if(GameMode != 9)
                                MediaPlayer.Play(GoodLetter);
                            else
                                MediaPlayer.Play(BadLetter);

                            Removed = true;
                        }

                        if (GameObjects[i].Type == 2)
                        {
                            Box = true;
                            ItemGet.Play();
                            Removed = true;
                        }

                        if (GameObjects[i].Type == 3)
                        {
                            Key = true;
                            ItemGet.Play();
                            Removed = true;
                        }

                        // The door starts the exit fade only with the letter, box and key all
                        // collected, or with the cross held. DoorTouched stops a second touch
                        // during the fade from starting it again.
                        if (GameObjects[i].Type == 6)
                        {
                            if (Box && Key && Letter && DoorTouched == false)
                            {
                                DoorTouched = true;
                                BlackOut = 0.05f;
                            }

                            if (CrossGet && DoorTouched == false)
                            {
                                DoorTouched = true;
                                BlackOut = 0.05f;
                            }
                        }

                        // Pickaxes come in 2, or 5 in mode 17.
                        if (GameObjects[i].Type == 7)
                        {
                            if (GameMode != 17)
                                PickAxes += 2;
                            else
                                PickAxes += 5;
                            ItemGet.Play();
                            Removed = true;
                        }

                        // A chaser hurts only once. Its Jumping flag marks the hit, so staying in
                        // contact costs no more hearts, and the renderer then shows its jump art.
                        if (GameObjects[i].Type == 11)
                        {
                            if (!GameObjects[i].Jumping)
                            {
                                if (!CrossGet)
                                {
                                    Hearts--;
                                    Shock.Play();
                                }
                                GameObjects[i].Jumping = true;
                            }
                        }

                        if (GameObjects[i].Type == 12)
                        {
                            BiblesGathered += 1;
                            FoodGet.Play();
                            Removed = true;
                        }

                        if (GameObjects[i].Type == 13)
                        {
                            WingsGathered += 1;
                            FoodGet.Play();
                            Removed = true;
                        }

                        // Touching it starts a 3000 ms full blackout and removes the object; type
                        // 18 below does the same with the strobe.
                        if (GameObjects[i].Type == 16) // blackout
                        {
                            TotalBlackout = 3000;
                            Shock.Play();
                            Removed = true;
                        }

                        if (GameObjects[i].Type == 18) // strobe
                        {
                            StrobeTimer = 3000;
                            Shock.Play();
                            Removed = true;
                        }

                        // Spikes empty the hearts on every update of contact unless the cross is
                        // held, and they are not removed.
                        if (GameObjects[i].Type == 20) // loss of life
                        {
                            if (!CrossGet)
                                Hearts = 0;
                        }

                        // Splatters the 3 × 3 block of cells centred on the object's cell, using
                        // flat index offsets ±1, ±99, ±100 and ±101, then removes the object.
                        if (GameObjects[i].Type == 22)
                        {
                            int GridCoordinate = GameObjects[i].X / 48 + (GameObjects[i].Y / 48) * 100;
                            MapSplatterTiles[GridCoordinate] = 1;
                            MapSplatterTiles[GridCoordinate-101] = 1;
                            MapSplatterTiles[GridCoordinate-100] = 1;
                            MapSplatterTiles[GridCoordinate-99] = 1;
                            MapSplatterTiles[GridCoordinate-1] = 1;
                            MapSplatterTiles[GridCoordinate+1] = 1;
                            MapSplatterTiles[GridCoordinate + 99] = 1;
                            MapSplatterTiles[GridCoordinate + 100] = 1;
                            MapSplatterTiles[GridCoordinate + 101] = 1;
                            Death.Play();
                            Shock.Play();
                            Removed = true;
                        }

                        if (GameObjects[i].Type == 23) // spheres
                        {
                            if (!CrossGet)
                            {
                                Hearts--;
                                Shock.Play();
                            }
                            Removed = true;
                        }

                        // Taking the cross sets CrossGet, switches to the Level9 song and shows
                        // the freedom message for 5000 ms; the door then opens for it.
                        if (GameObjects[i].Type == 25) // cross
                        {
                            CrossGet = true;
                            MediaPlayer.Play(Level9);
                            FreedomTimer = 5000;
                            Removed = true;
                        }

                        // Touching a greed is fatal unless the cross is held.
                        if (GameObjects[i].Type == 26) // greed
                        {
                            if (!CrossGet)
                            {
                                Hearts = 0;
                            }
                        }

                        // Touching an attacker costs one heart and removes it with two blood
                        // bursts of up to 20 particles each.
                        if (GameObjects[i].Type == 27) // sadism
                        {
                            Hearts--;
                            Shock.Play();
                            PlaceBloodSpurt(GameObjects[i].X, GameObjects[i].Y);
                            PlaceBloodSpurt(GameObjects[i].X, GameObjects[i].Y);
                            Removed = true;
                        }

                        // Each thought collected counts toward the 3 that Update checks in mode
                        // 18.
                        if (GameObjects[i].Type == 28) // sadist's. . .
                        {
                            FoodGet.Play();
                            GreedsKilled++;
                            Removed = true;
                        }

                        if (Removed)
                        {
                            GameObjects[i].Active = false;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Lets stones (type 5) crush greeds (type 26). A stone's probe point (X + 16, Y + 50),
        /// just under its base, falling inside a greed's 48 × 48 box kills that greed. Stones fall
        /// under gravity, so a stone that lands on a greed kills it.
        /// </summary>
        private void CheckStones()
        {
            for (int i = 0; i < 200; i++)
            {
                if (GameObjects[i].Type == 5 && GameObjects[i].Active)
                {
                    int X = GameObjects[i].X + 16;
                    int Y = GameObjects[i].Y + 50;

                    for (int z = 0; z < 200; z++)
                    {
                        if (GameObjects[z].Type == 26 && GameObjects[z].Active)
                        {
                            if (X > GameObjects[z].X && X < GameObjects[z].X + 48 && Y > GameObjects[z].Y && Y < GameObjects[z].Y + 48)
                            {
                                GameObjects[z].Active = false;
                                GreedsKilled++;
                                // The first four kills screech. The fifth sets DoorTouched and
                                // starts the fade that ProcessBlackOut turns into mode 99. The
                                // break lets one stone kill at most one greed per update.
                                if (GreedsKilled < 5)
                                {
                                    GreedScreech.Play();
                                }
                                else
                                {
                                    DoorTouched = true;
                                    BlackOut = 0.05f;
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the number of active object slots in the top-left corner; it must be called inside
        /// the open SpriteBatch pass.
        /// </summary>
        private void DisplayNumOfObjects()
        {
            int Active = 0;
            for (int i = 0; i < 200; i++)
            {
                if (GameObjects[i].Active)
                {
                    Active += 1;
                }
            }

            spriteBatch.DrawString(GameFont, "ACTIVE: " + Active, new Vector2(0, 0), Color.Yellow);
        }

        /// <summary>
        /// Drives every full-screen fade. A positive BlackOut grows by 0.05 per update and is
        /// clamped to exactly 1, and at 1 the fade ends and BlackOut returns to 0. With DoorTouched
        /// false the current map is rebuilt (after a death or restart). With it true the game moves
        /// on: each level to the next, level 12 to the ending, and both challenges to the cleared
        /// screen.
        /// </summary>
        private void ProcessBlackOut()
        {
            if (BlackOut > 0)
            {
                BlackOut += 0.05f;
                if (BlackOut > 1)
                {
                    BlackOut = 1;
                }
            }

            if (BlackOut == 1)
            {
                if (DoorTouched == false)
                {
                    ItemGet.Play();
                    GenerateMap();
                    BlackOut = 0.0f;
                }
                else
                {
                    DoorTouched = false;
                    // Music keeps playing when leaving level 12, so the cross song carries into
                    // the ending until EndingRendering switches it.
                    if (GameMode != 12)
                    {
                        MediaPlayer.Stop();
                    }
                    BlackOut = 0.0f;
                    if (GameMode == 4)
                    {
                        // Unlocking only moves forward: the value and the save change only when
                        // this is the furthest level reached. Finishing level 6 (mode 9) with
                        // LevelsUnlocked 5 raises it to 6 and saves, while finishing it again with
                        // 6 leaves both unchanged.
                        if (LevelsUnlocked == 0)
                        {
                            LevelsUnlocked = 1;
                            SaveData();
                        }
                        GameMode = 5;
                        GenerateMap();
                        MediaPlayer.Play(Level2);
                    }
                    else if (GameMode == 5)
                    {
                        if (LevelsUnlocked == 1)
                        {
                            LevelsUnlocked = 2;
                            SaveData();
                        }
                        GameMode = 6;
                        GenerateMap();
                        MediaPlayer.Play(Level3);
                    }
                    else if (GameMode == 6)
                    {
                        if (LevelsUnlocked == 2)
                        {
                            LevelsUnlocked = 3;
                            SaveData();
                        }
                        GameMode = 7;
                        GenerateMap();
                        MediaPlayer.Play(Level4);
                    }
                    else if (GameMode == 7)
                    {
                        if (LevelsUnlocked == 3)
                        {
                            LevelsUnlocked = 4;
                            SaveData();
                        }
                        GameMode = 8;
                        GenerateMap();
                        MediaPlayer.Play(Level5);
                    }
                    else if (GameMode == 8)
                    {
                        if (LevelsUnlocked == 4)
                        {
                            LevelsUnlocked = 5;
                            SaveData();
                        }
                        GameMode = 9;
                        GenerateMap();
                        MediaPlayer.Play(Level6);
                    }
                    else if (GameMode == 9)
                    {
                        if (LevelsUnlocked == 5)
                        {
                            LevelsUnlocked = 6;
                            SaveData();
                        }
                        GameMode = 10;
                        GenerateMap();
                        MediaPlayer.Play(Level7);
                    }
                    else if (GameMode == 10)
                    {
                        if (LevelsUnlocked == 6)
                        {
                            LevelsUnlocked = 7;
                            SaveData();
                        }
                        GameMode = 11;
                        GenerateMap();
                        MediaPlayer.Play(Level8);
                    }
                    else if (GameMode == 11)
                    {
                        if (LevelsUnlocked == 7)
                        {
                            LevelsUnlocked = 8;
                            SaveData();
                        }
                        // Level 12 starts without a song: MediaPlayer was stopped above and
                        // nothing new is played.
                        GameMode = 12;
                        GenerateMap();
                    }
                    else if (GameMode == 12)
                    {
                        // Entering the ending resets its clock and FinalChange, so the ending song
                        // starts once at 5 s.
                        ElapsedTime = 0;
                        FinalChange = false;
                        GameMode = 13;
                    }
                    else if (GameMode == 17)
                    {
                        // Both challenges end on the cleared screen with menu music.
                        ElapsedTime = 0;
                        GameMode = 99;
                        MediaPlayer.Stop();
                        MediaPlayer.Play(MenuMusic);
                    }
                    else if (GameMode == 18)
                    {
                        ElapsedTime = 0;
                        GameMode = 99;
                        MediaPlayer.Stop();
                        MediaPlayer.Play(MenuMusic);
                    }
                        
                }
            }
        }

        /// <summary>
        /// Starts up to 20 free blood particles around the centre of the 48-pixel object at (X, Y).
        /// Each gets an offset of −20 to 19 on each axis, a starting fall speed of 1 to 5, a 600 ms
        /// life and a random sideways direction. The free-slot scan starts at 0 each time, so with
        /// fewer free slots, fewer drops appear.
        /// </summary>
        private void PlaceBloodSpurt(int X, int Y)
        {
            int Count = 0;
            Random r = new Random();
            for(int i = 0; i < 1000; i++)
            {
                if(GameParticles[i].Active == false)
                {
                    GameParticles[i].Active = true;
                    GameParticles[i].X = X + 24 + r.Next(-20, 20);
                    GameParticles[i].Y = Y + 24 + r.Next(-20, 20);
                    GameParticles[i].VerticalSpeed = r.Next(1, 6);
                    GameParticles[i].Type = 0; //type 0 is blood
                    GameParticles[i].Timer = 600;
                    if (r.Next(0, 50) < 25)
                        GameParticles[i].Direction = false;
                    else
                        GameParticles[i].Direction = true;
                    Count += 1;
                    if (Count >= 20)
                        break;
                }
            }
        }

        /// <summary>
        /// Fires one bullet from the player's centre in the facing direction, lasting 1200 ms, and
        /// sets the 100 ms shot cooldown. If every particle is active, nothing is fired and the
        /// cooldown is not set.
        /// </summary>
        private void PlaceBullet()
        {
            for (int i = 0; i < 1000; i++)
            {
                if (GameParticles[i].Active == false)
                {
                    GameParticles[i].Active = true;
                    GameParticles[i].X = GameObjects[0].X + 24;
                    GameParticles[i].Y = GameObjects[0].Y + 24;
                    GameParticles[i].Type = 1; 
                    GameParticles[i].Direction = GameObjects[0].Direction;
                    GameObjects[0].AstralTimer = 100;
                    // At 7 pixels per update, if each update reports 16 ms, a bullet lives 75
                    // updates and travels about 525 pixels.
                    GameParticles[i].Timer = 1200;
                    return;
                }
            }
        }

        /// <summary>
        /// Moves blood drops 2 pixels sideways each update and down under the same gravity as
        /// objects, ignoring tiles, until their 600 ms run out.
        /// </summary>
        private void RunBloodSpurt(GameTime gameTime)
        {
            for (int i = 0; i < 1000; i++)
            {
                if (GameParticles[i].Active && GameParticles[i].Type == 0)
                {
                    GameParticles[i].Timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (!GameParticles[i].Direction)
                    {
                        GameParticles[i].X += 2;
                    }
                    else
                    {
                        GameParticles[i].X -= 2;
                    }

                    GameParticles[i].VerticalSpeed += GravityStrength;
                    if(GameParticles[i].VerticalSpeed > TerminalVelocity)
                    {
                        GameParticles[i].VerticalSpeed = TerminalVelocity;
                    }

                    GameParticles[i].Y += (int)GameParticles[i].VerticalSpeed;

                    if (GameParticles[i].Timer <= 0)
                    {
                        GameParticles[i].Active = false;
                    }
                }
            }
        }

        /// <summary>
        /// Moves bullets 7 pixels per update in their direction and tests them against every active
        /// attacker (type 27).
        /// </summary>
        private void RunBullets(GameTime gameTime)
        {
            for (int i = 0; i < 1000; i++)
            {
                if (GameParticles[i].Active && GameParticles[i].Type == 1)
                {
                    GameParticles[i].Timer -= gameTime.ElapsedGameTime.Milliseconds;
                    if (!GameParticles[i].Direction)
                    {
                        GameParticles[i].X += 7;
                    }
                    else
                    {
                        GameParticles[i].X -= 7;
                    }

                    if (GameParticles[i].Timer <= 0)
                    {
                        GameParticles[i].Active = false;
                    }

                    for (int z = 0; z < 200; z++) // collision test
                    {
                        if (GameObjects[z].Type == 27 && GameObjects[z].Active)
                        {
                            // The hit box is the attacker's middle 24 pixels (X + 12 to X + 36)
                            // across its full height. A hit removes the bullet, takes one Health
                            // and sprays blood.
                            if (GameParticles[i].X > GameObjects[z].X + 12 && GameParticles[i].X < GameObjects[z].X + 36 && GameParticles[i].Y > GameObjects[z].Y && GameParticles[i].Y < GameObjects[z].Y + 48)
                            {
                                GameParticles[i].Active = false;
                                GameObjects[z].Health--;
                                PlaceBloodSpurt(GameObjects[z].X, GameObjects[z].Y);
                                Flesh.Play();
                                // With Health 6 the sixth hit kills: it adds a second spurt and
                                // deactivates the attacker.
                                if(GameObjects[z].Health <= 0)
                                {
                                    PlaceBloodSpurt(GameObjects[z].X, GameObjects[z].Y);
                                    GameObjects[z].Active = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every 3000 ms, tries once to spawn an attacker (type 27) in an empty cell near the
        /// player and above it.
        /// </summary>
        private void SpawnEnemies(GameTime gameTime)
        {
            Random ran = new Random();

            SpawnTimer += gameTime.ElapsedGameTime.Milliseconds;
            if (SpawnTimer >= 3000)
            {
                SpawnTimer = 0;
                // Random.Next excludes the upper bound, so a player at X 480, Y 960 (column 10,
                // row 20) gives columns 4 to 15 and rows 15 to 17.
                int X = ran.Next((GameObjects[0].X/48) - 6, (GameObjects[0].X / 48) + 6);
                int Y = ran.Next((GameObjects[0].Y / 48) - 5, (GameObjects[0].Y/48) -2);

                if (TileFailsafe(X, 22, 0, 9999) || TileFailsafe(Y, 22, 0, 9999))
                    return;

                if (MapTiles[X + (Y * 100)] == 0)
                {
                    // Skips a cell whose left edge lies within −20 to +68 pixels of the player's
                    // X, so an attacker never appears overlapping the player horizontally.
                    if (X * 48 < GameObjects[0].X - 20 || X * 48 > GameObjects[0].X + 68)
                    {
                        PlaceObject(27, X * 48, Y * 48);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the unlock level as one line, the number followed by '*' (for example "3*"),
        /// which LoadData parses back.
        /// </summary>
        private void SaveData()
        {
            /*save format
            Level unlocked*
            */
            string path = System.IO.Path.Combine(Content.RootDirectory, "SavedData", "sdata.sav");

            // Passing false overwrites the file each time. The SavedData folder must already
            // exist, or the StreamWriter constructor throws.
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(path, false, System.Text.Encoding.UTF8))
            {
                file.WriteLine(LevelsUnlocked + "*");
            }
        }

        /// <summary>
        /// Every line is parsed, and the last line's number wins. A line without a leading integer
        /// makes Convert.ToInt32 throw, and the using block still disposes the reader.
        /// </summary>
        private void LoadData()
        {
            // Same relative path as SaveData, under the content root in the working folder.
            string path = System.IO.Path.Combine(Content.RootDirectory, "SavedData", "sdata.sav");

            using (System.IO.StreamReader file = new System.IO.StreamReader(path, System.Text.Encoding.UTF8))
            {
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    // Keeps the text before the first '*', so "3*" yields 3. The StreamReader
                    // skips the UTF-8 byte-order mark that SaveData's encoding writes, so the
                    // digits parse.
                    LevelsUnlocked = Convert.ToInt32(line.Split('*')[0]);
                }
            }
        }
        
    }
}
