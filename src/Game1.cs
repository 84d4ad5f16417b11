/*
 * Runs the whole game as one XNA Game subclass: a GameStates value steers Update, which picks the
 * input to read and the objects to advance, and Draw, which picks the matching screen. LoadContent
 * builds every texture, button and gameplay handler once. Buttons are placed as offsets from the
 * centre of screenBounds in a 1920-wide design, divided by StoreData.resolutionScale. The save
 * device is chosen on the Start screen; the StoreData instance is then loaded or written and its
 * settings copied into the player, pickups and Sound. Input is edge-detected against the previous
 * frame's states, which are stored only at the end of Update. Any change to the title-safe inset
 * recomputes screenBounds and pushes it to every handler and button through updateScreenBounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using EasyStorage;

namespace GSS
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class Game1 : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// The layout is designed for a 1920 by 1080 screen. LoadContent divides originalWidth by
        /// the real viewport width to get StoreData.resolutionScale, and designed pixel offsets are
        /// divided by that scale. Example: a 1280-wide viewport gives a scale of 1.5, so a 64-pixel
        /// design offset becomes about 42.7 pixels.
        /// </summary>
        const float originalWidth = 1920f;
        const float originalHeight = 1080f;

        GraphicsDeviceManager graphics;
        SpriteBatch spriteBatch;
        /// <summary>
        /// Playfield rectangle used for layout and handed to the handlers and buttons. It starts as
        /// the full viewport and is later inset by calculateScreenBounds using the saved title-safe
        /// fraction.
        /// </summary>
        Rectangle screenBounds;

        //start button
        Button btnStart;

        //main menu buttons
        Button btnPlay, btnOptions, btnInstructions, btnExit, btnFullGame;

        //Title Safe Button
        Button btnTitleSafe;

        //option buttons
        Button btnOptionsMainMenu, btnMouseControl, btnClear, btnMusic, btnEffects,
            btnShipLeft, btnShipRight, btnMusicLeft, btnMusicRight, btnEffectsLeft,
            btnEffectsRight;

        //instruction buttons
        Button btnInstructionsPlay, btnInstructionsMouseControl, btnInstructionsMainMenu;

        //pause menu buttons
        Button btnContinue, btnMainMenu;

        //player
        Player player;

        //enemy handler
        EnemyHandler enemies;

        //collision detector
        Collision collision;

        //power-up handler
        Pickups pickups;

        //explosion controller
        Explosion explosions;

        //background stuff
        Background background;

        //point handler
        PointsHandler points;

        //sprite font
        SpriteFont font;

        //particle engine
        ParticleEngine particleEngine;

        //store data
        StoreData data;

        //game state
        enum GameStates { Start, TitleSafe, MainMenu, Options, Instructions, Playing, Dead, Paused, GameOver };
        /// <summary>
        /// The constructor replaces this initial value with Start, so the game opens on the start
        /// screen.
        /// </summary>
        GameStates gameState = GameStates.MainMenu;

        //time that has passed when in the game
        float totalTime = 0;

        //number of pixels between buttons and moved values
        int buttonHeight = 56, gap = 20;
        /// <summary>
        /// Vertical offset, in design pixels, of slot zero from the screen centre. buttonPos adds
        /// buttonHeight plus gap, 76, per slot, so slot 1 sits at -204 and slot 5 at +100 before
        /// scaling.
        /// </summary>
        int initial = -280;
        /// <summary>
        /// Seconds of play per level. totalTime wraps modulo this value in the Playing state, and
        /// each wrap raises player.level; incrementLevel also derives the level-up bonus from it.
        /// </summary>
        int levelIncrement = 60;

        //time since death
        float deathTimer = 0;
        //time needed before restart
        float deadFor = 5;

        //images
        Texture2D playerSpriteSheet;
        Texture2D locked;
        Texture2D titlesafeImage;
        Texture2D mainMenu;
        Texture2D startMenu;
        Texture2D pauseMenu;
        Texture2D optionsMenu;
        Texture2D gameOver;
        Texture2D instructions;
        /// <summary>
        /// The instructions screen shows one of these two images. Draw chooses between them from
        /// player.mouseControl each frame and assigns the choice to the instructions field.
        /// </summary>
        Texture2D thumbstickinstructions;
        Texture2D triggerinstructions;
        /// <summary>
        /// Eight button-prompt images loaded as button1 to button8 into indices 0 to 7. Draw picks
        /// entries by index to place beside pause buttons, ship arrows and the in-game message.
        /// </summary>
        Texture2D[] xboxButtons;

        //save device
        IAsyncSaveDevice saveDevice;

        //keyboard states
        KeyboardState currentKey;
        /// <summary>
        /// A pressed-this-frame test compares the current state (pressed) with this one (released).
        /// The previous-frame fields are written only after the state switch in Update, so every
        /// test in one frame sees the same earlier snapshot.
        /// </summary>
        KeyboardState previousKey;

        //game pad states
        GamePadState currentGamePadState;

        //mouse states
        MouseState currentMouseState;
        MouseState previousMouseState;

        //game pad states
        GamePadState previousGamePadState;

        //title safe
        int titleSafeX, titleSafeY;

        //has the player got a highscore
        bool highscore = false;

        //warning message for not using default ship
        bool showMessage = true;
        /// <summary>
        /// Set when a game ends. In trial mode the main menu consumes it to open the purchase flow
        /// once the guide is not visible, clearing it before the attempt.
        /// </summary>
        bool purchaseFull = false;

        //position of highscore text
        Vector2 textPosition;

        //timer / blur variables for slow motion
        float slowTimer = 30f;

        /// <summary>
        /// Sizes the back buffer to the desktop display mode but leaves full screen off. It adds
        /// the gamer-services component that the Guide and SignedInGamers calls in Update need, and
        /// sets English as EasyStorage's supported language before any save device is created.
        /// </summary>
        public Game1()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";

            graphics.PreferredBackBufferWidth = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Width;
            graphics.PreferredBackBufferHeight = GraphicsAdapter.DefaultAdapter.CurrentDisplayMode.Height;

            // Replaces the field's MainMenu value, so the first screen is Start, where the save
            // device is chosen before any menu reads data.
            gameState = GameStates.Start;

            Components.Add(new GamerServicesComponent(this));
                

            EasyStorageSettings.SetSupportedLanguages(Language.English);
            graphics.IsFullScreen = false;
        }

        /// <summary>
        /// Allows the game to perform any initialization it needs to before starting to run.
        /// This is where it can query for any required services and load any non-graphic
        /// related content.  Calling base.Initialize will enumerate through any components
        /// and initialize them as well.
        /// </summary>
        /// 
        protected override void Initialize()
        {
            // screenBounds must exist before base.Initialize, because XNA's Game.Initialize calls
            // LoadContent, which lays out every button from it. At this point it covers the whole
            // viewport; the title-safe inset is applied only after saved data is available.
            screenBounds = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);
            
            base.Initialize();
        }

        /// <summary>
        /// Insets the playfield by titleSafeArea on the left and top. Width and height shrink by
        /// the same amount, so the area is not centred. Example: 1920 wide with titleSafeArea 0.05
        /// gives titleSafeX = 96 and width 1824. A negative value moves the origin off screen.
        /// </summary>
        private void calculateScreenBounds()
        {
            // Reads data, so it is only meaningful after LoadContent has created the default
            // StoreData or a loaded one has replaced it. Example: a fraction of 0.1 on a 1080-high
            // viewport gives titleSafeY 108 and a height of 972.
            titleSafeX = (int)(GraphicsDevice.Viewport.Width * data.titleSafeArea);
            titleSafeY = (int)(GraphicsDevice.Viewport.Height * data.titleSafeArea);

            screenBounds = new Rectangle(titleSafeX, titleSafeY, GraphicsDevice.Viewport.Width - titleSafeX, GraphicsDevice.Viewport.Height - titleSafeY);
        }
        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(GraphicsDevice);

            // Must be set before any button or handler is built, since buttonPos and the arrow
            // offsets below divide by it. Example: 1920 / 1920 = 1 on a full-HD viewport, while
            // 1920 / 2560 = 0.75 on a wider one, which enlarges each offset.
            StoreData.resolutionScale = originalWidth / GraphicsDevice.Viewport.Width;
            
            // A fresh StoreData holds the defaults used until the save device delivers a file.
            // calculateScreenBounds is not called in this method, so screenBounds stays the full
            // viewport while the layout below is built.
            data = new StoreData();

            //load title safe needs to be first as it will be removed before any other content is loaded
            startMenu = Content.Load<Texture2D>(@"Images\Menus\startmenu");
            titlesafeImage = Content.Load<Texture2D>(@"Images\Menus\titlesafe");

            // The top-left HUD and credit text is inset 10 pixels from screenBounds;
            // updateScreenBounds recomputes it whenever the bounds move.
            textPosition = new Vector2(screenBounds.X + 10, screenBounds.Y + 10);

            mainMenu = Content.Load<Texture2D>(@"Images\Menus\mainmenu");
            pauseMenu = Content.Load<Texture2D>(@"Images\Menus\pausemenu");
            optionsMenu = Content.Load<Texture2D>(@"Images\Menus\optionsmenu");
            gameOver = Content.Load<Texture2D>(@"Images\Menus\gameover");
            thumbstickinstructions = Content.Load<Texture2D>(@"Images\Menus\instructions5");
            triggerinstructions = Content.Load<Texture2D>(@"Images\Menus\instructions6");
            // One texture serves both the options and the instructions control buttons. Those two
            // buttons take their size from the texture's own width and height, not from a fixed
            // design width.
            Texture2D thumbstickControlsButtonDesign = Content.Load<Texture2D>(@"Images\Buttons\triggercontrols");
            
            xboxButtons = new Texture2D[8];

            // Loads button1 through button8; Count() on an array gives its length, 8.
            for (int i = 0; i < xboxButtons.Count(); i++)
                xboxButtons[i] = Content.Load<Texture2D>(@"Images\Buttons\button" + (i + 1));

            // Each text button is centred horizontally on screenBounds and placed vertically at
            // the centre plus buttonPos of its slot. The preceding Vector2 is its design size, and
            // all text buttons share buttonHeight, 56.
            btnStart = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnstart"),
                screenBounds, new Vector2(286, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(5)));

            // The purchase button shares slot 5 with the start button. They never share a screen:
            // the start button is drawn only on the Start screen, and this one only on the main
            // menu in trial mode.
            btnFullGame = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnfullgame"),
                screenBounds, new Vector2(235, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(5)));

            // Sits at the initial offset itself, 280 design pixels above centre, one slot above
            // the control button in slot 1 on the options screen.
            btnTitleSafe = new Button(Content.Load<Texture2D>(@"Images\Buttons\btntitlesafe"),
                screenBounds, new Vector2(333, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + initial/StoreData.resolutionScale));

            btnPlay = new Button(Content.Load<Texture2D>(@"Images\Buttons\play"),
                screenBounds, new Vector2(117, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(1)));

            btnOptions = new Button(Content.Load<Texture2D>(@"Images\Buttons\options"),
                screenBounds, new Vector2(188, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(2)));

            btnInstructions = new Button(Content.Load<Texture2D>(@"Images\Buttons\btninstructions"),
                screenBounds, new Vector2(298, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(3)));

            btnExit = new Button(Content.Load<Texture2D>(@"Images\Buttons\exit"),
                screenBounds, new Vector2(102, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(4)));

            btnContinue = new Button(Content.Load<Texture2D>(@"Images\Buttons\continue"),
                screenBounds, new Vector2(207, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(2)));

            btnMainMenu = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnmainmenu"),
                screenBounds, new Vector2(240, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(3)));

            btnMouseControl = new Button(thumbstickControlsButtonDesign,
                screenBounds, new Vector2(thumbstickControlsButtonDesign.Width, thumbstickControlsButtonDesign.Height), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(1)));

            btnMusic = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnmusic"),
                screenBounds, new Vector2(141, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(2)));

            btnEffects = new Button(Content.Load<Texture2D>(@"Images\Buttons\btneffects"),
                screenBounds, new Vector2(190, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(3)));

            btnClear = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnclear"),
                screenBounds, new Vector2(377, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(4)));

            btnOptionsMainMenu = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnmainmenu"),
                screenBounds, new Vector2(240, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(5)));

            // The ship arrows flank the ship preview in slot 6, each 64 design pixels from the
            // centre. Draw puts the ship beside the left arrow and the shoulder-button prompts on
            // top of both arrows.
            btnShipLeft = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnarrowleft"),
                screenBounds, new Vector2(buttonHeight, buttonHeight), new Vector2(screenBounds.Width /2 - 64/StoreData.resolutionScale , screenBounds.Height / 2 + buttonPos(6)));

            btnShipRight = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnarrowright"),
                screenBounds, new Vector2(buttonHeight, buttonHeight), new Vector2(screenBounds.Width / 2 + 64 / StoreData.resolutionScale, screenBounds.Height / 2 + buttonPos(6)));

            // Each volume arrow is placed half the label width plus one arrow width (buttonHeight)
            // beside the label's centre; the label's size is already scaled, so only buttonHeight is.
            btnMusicLeft = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnarrowleft"),
                screenBounds, new Vector2(buttonHeight, buttonHeight), new Vector2(screenBounds.Width / 2 - (btnMusic.size.X/2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(2)));

            btnMusicRight = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnarrowright"),
                screenBounds, new Vector2(buttonHeight, buttonHeight), new Vector2(screenBounds.Width / 2 + (btnMusic.size.X/2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(2)));

            btnEffectsLeft = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnarrowleft"),
                screenBounds, new Vector2(buttonHeight, buttonHeight), new Vector2(screenBounds.Width / 2 - (btnEffects.size.X/2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(3)));

            btnEffectsRight = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnarrowright"),
                screenBounds, new Vector2(buttonHeight, buttonHeight), new Vector2(screenBounds.Width / 2 + (btnEffects.size.X/2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(3)));
            
            // The instructions screen uses slots 7 to 9. At 76 design pixels per slot these sit
            // 252, 328 and 404 pixels below centre at scale 1.
            btnInstructionsPlay = new Button(Content.Load<Texture2D>(@"Images\Buttons\play"),
                screenBounds, new Vector2(117, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(7)));

            btnInstructionsMouseControl = new Button(thumbstickControlsButtonDesign,
                screenBounds, new Vector2(thumbstickControlsButtonDesign.Width, thumbstickControlsButtonDesign.Height), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(8)));

            btnInstructionsMainMenu = new Button(Content.Load<Texture2D>(@"Images\Buttons\btnmainmenu"),
                screenBounds, new Vector2(240, buttonHeight), new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(9)));

            //Desktop Font

            int fontNumber = 1;
            // Chooses font 1, 2 or 3 from the scale. Example: 1920 gives scale 1 and font 1; 1280
            // gives 1.5, which is not above 1.5, so font 2; 960 gives 2 and font 3.
            if (StoreData.resolutionScale > 1f)
                fontNumber = 2;
            if (StoreData.resolutionScale > 1.5)
                fontNumber = 3;

            font = Content.Load<SpriteFont>(@"Fonts\SpriteFont" + fontNumber);

            // Sound is static, so its loaded effects, volumes and current track are shared by
            // every state; the intro track starts as soon as loading finishes.
            Sound.loadSounds(Content);

            Sound.playIntroTrack();

            // Sheets enemy1 to enemy4 fill indices 0 to 3; the loop counts from 1 to match the
            // asset names.
            Texture2D[] enemySpriteSheet = new Texture2D[4];
            for (int i = 1; i <= enemySpriteSheet.Count(); i++)
                enemySpriteSheet[i - 1] = Content.Load<Texture2D>(@"Images\Sprites\enemy" + i);

            // Each power index has a pickup sheet and a ship sheet, and the same count of nine is
            // passed to both Player and Pickups.
            int totalPowers = 9;

            Texture2D[] powerSpriteSheet = new Texture2D[totalPowers];
            Texture2D[] shipSpriteSheet = new Texture2D[totalPowers];

            Rectangle[] powerBaseRect = new Rectangle[totalPowers];
            // The base source rectangle is derived per sheet, so sheets of different widths each
            // get their own frame width, with the sheet's full height.
            for (int i = 1; i <= powerSpriteSheet.Count(); i++)
            {
                powerSpriteSheet[i - 1] = Content.Load<Texture2D>(@"Images\Sprites\power" + i);
                shipSpriteSheet[i - 1] = Content.Load<Texture2D>(@"Images\Sprites\shippower" + i);

                //8 images on the sprite power sheet
                powerBaseRect[i - 1] = new Rectangle(0, 0, powerSpriteSheet[i - 1].Width / 8, powerSpriteSheet[i - 1].Height);
            }

            // Two bullet sheets: the player receives only the first, while EnemyHandler receives
            // the whole array.
            Texture2D[] bulletSpriteSheet = new Texture2D[2];
            
            for (int i = 1; i <= bulletSpriteSheet.Count(); i++)
                bulletSpriteSheet[i - 1] = Content.Load<Texture2D>(@"Images\Sprites\bullet" + i);

            Texture2D[] explosionSpriteSheet = new Texture2D[8];
            for (int i = 1; i <= explosionSpriteSheet.Count(); i++)
                explosionSpriteSheet[i - 1] = Content.Load<Texture2D>(@"Images\Sprites\explosion" + i);

            // Seven background images, bg1 to bg7, are handed to Background together with a
            // separate stars texture.
            Texture2D[] backgrounds = new Texture2D[7];

            for (int i = 1; i <= backgrounds.Count(); i++)
                backgrounds[i - 1] = Content.Load<Texture2D>(@"Images\Sprites\bg" + i);

            //particle images
            List<Texture2D> particleImages = new List<Texture2D>();
            particleImages.Add(Content.Load<Texture2D>(@"Images\Sprites\particle1"));
            particleImages.Add(Content.Load<Texture2D>(@"Images\Sprites\particle2"));
            particleImages.Add(Content.Load<Texture2D>(@"Images\Sprites\particle3"));
            particleImages.Add(Content.Load<Texture2D>(@"Images\Sprites\particle4"));
            
            playerSpriteSheet = Content.Load<Texture2D>(@"Images\Sprites\player");
            locked = Content.Load<Texture2D>(@"Images\Sprites\locked");

            // PointsHandler is created first because EnemyHandler, Pickups and Collision receive
            // it, and incrementLevel calls newPoints on it.
            points = new PointsHandler(font);

            // Player starts from the default data's ship colour and type. When a save loads, the
            // DeviceSelected handler copies the stored values in and calls changeShip.
            player = new Player(playerSpriteSheet,
                                bulletSpriteSheet[0],
                                Content.Load<Texture2D>(@"Images\Sprites\cursor"),
                                Content.Load<Texture2D>(@"Images\Sprites\shield"),
                                .7f,
                                screenBounds,
                                new Rectangle(0, 0, 44, 59),
                                data.shipColour,
                                data.shipType,
                                1,
                                totalPowers);

            // Handlers are created in dependency order: each later one receives references to
            // earlier ones, and all share this single Player instance.
            enemies = new EnemyHandler(enemySpriteSheet, bulletSpriteSheet, player, screenBounds, points);
           
            // The last argument scales a 400-pixel design value by multiplying by resolutionScale
            // rather than dividing. Example: at scale 1.5 it becomes 600.
            background = new Background(Content.Load<Texture2D>(@"Images\Sprites\stars"),
                backgrounds,
                new Vector2(20, 0),
                player,
                screenBounds,
                new Rectangle(0, 0, 6, 6),
                (int)(400 * StoreData.resolutionScale));

            pickups = new Pickups(powerSpriteSheet,
                powerBaseRect,
                screenBounds,
                player,
                8,
                totalPowers,
                points,
                shipSpriteSheet
            );

            // Explosion receives the eight sheets, the enemy handler and player, a 64 by 64 frame
            // rectangle and the value 16.
            explosions = new Explosion(explosionSpriteSheet,
                enemies,
                player,
                screenBounds,
                new Rectangle(0, 0, 64, 64),
                16
            );

            // The starting emitter position is replaced on every Playing, Dead and GameOver frame
            // by the player's sprite position.
            particleEngine = new ParticleEngine(particleImages, new Vector2(400, 240), player);
                        
            // Collision is built last because it needs every other gameplay handler.
            collision = new Collision(player, enemies, pickups, explosions, points, particleEngine);
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        //position of the button... based on the number of buttons in teh screen
        private float buttonPos(int num)
        {
            // Returns (initial + (buttonHeight + gap) * num) / resolutionScale. The loop computes
            // the same value on each pass, so only num matters. For num 0 the loop never runs and
            // 0 is returned. Example: num 3 gives -280 + 76 * 3 = -52, or about -34.7 at scale
            // 1.5.
            int pos = 0;

            for (int i = 1; i <= num; i++)
                pos = initial + (buttonHeight + gap) * num;

            return pos/StoreData.resolutionScale;
        }
        
        private void changeResolution()
        {
            // Divides the current viewport size by resolutionScale and applies it to the back
            // buffer. It then recomputes the title-safe bounds and pushes them to every handler
            // and button.
            graphics.PreferredBackBufferWidth = (int)(GraphicsDevice.Viewport.Width / StoreData.resolutionScale);
            graphics.PreferredBackBufferHeight = (int)(GraphicsDevice.Viewport.Height / StoreData.resolutionScale);
            graphics.ApplyChanges();

            calculateScreenBounds();
            updateScreenBounds();
        }

        private void updateScreenBounds()
        {
            // Every gameplay handler receives the new bounds first. The buttons are then re-placed
            // with the same centre-plus-slot formulas as in LoadContent, so the menus stay centred
            // on the inset playfield.
            player.updateScreenBounds(screenBounds);
            enemies.updateScreenBounds(screenBounds);
            pickups.updateScreenBounds(screenBounds);
            explosions.updateScreenBounds(screenBounds);
            background.updateScreenBounds(screenBounds);

            btnFullGame.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(5)));

            btnPlay.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(1)));

            btnOptions.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(2)));

            btnInstructions.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(3)));

            btnExit.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(4)));

            btnContinue.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(1)));

            btnMainMenu.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(2)));

            btnTitleSafe.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + initial / StoreData.resolutionScale));

            btnMusic.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(2)));

            btnEffects.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(3)));

            btnMouseControl.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(1)));

            btnClear.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(4)));

            btnOptionsMainMenu.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2 + buttonPos(5)));

            btnShipLeft.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2 - 64 / StoreData.resolutionScale, screenBounds.Height / 2 + buttonPos(6)));

            btnShipRight.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2 + 64 / StoreData.resolutionScale, screenBounds.Height / 2 + buttonPos(6)));

            // Only buttonHeight is scaled here, as in LoadContent: the label's size already is.
            btnMusicLeft.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2 - (btnMusic.size.X / 2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(2)));

            btnMusicRight.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2 + (btnMusic.size.X / 2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(2)));

            btnEffectsLeft.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2 - (btnEffects.size.X / 2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(3)));

            btnEffectsRight.updateScreenBounds(screenBounds, new Vector2(screenBounds.Width / 2 + (btnEffects.size.X / 2 + buttonHeight / StoreData.resolutionScale), screenBounds.Height / 2 + buttonPos(3)));

            // Keeps the HUD text 10 pixels inside the new top-left corner.
            textPosition = new Vector2(screenBounds.X + 10, screenBounds.Y + 10);
        }

        private void restart(bool fromMainMenu)
        {
            // The player is reset on every restart, with the flag passed through. Only a restart
            // from the main menu also resets the level timer, the 30-second slow-motion budget,
            // the world and the high-score flag. A respawn therefore keeps the level timer where
            // it was.
            player.resetPlayer(fromMainMenu);
            if (fromMainMenu)
            {
                // Switches to the in-game track; the intro track plays again only when a game
                // leaves for the main menu.
                Sound.playBackingTrack();
                totalTime = 0;
                slowTimer = 30;
                StoreData.slowMotion = false;
                // Explosions are cleared through the handler's public list.
                explosions.explosions.Clear();
                enemies.resetEnemies();
                pickups.resetPickups();
                background.resetBackground();
                highscore = false;
            }
        }

        /// <summary>
        /// Update method and all the rest of it...
        /// </summary>      
        protected override void Update(GameTime gameTime)
        {
            // The three devices are sampled once per frame. The gamepad read uses
            // player.controllerIndex, which the Start screen sets to the pad that pressed Start.
            currentKey = Keyboard.GetState();
            currentMouseState = Mouse.GetState();
            currentGamePadState = GamePad.GetState(player.controllerIndex);
                        
            switch (gameState)
            {
                case GameStates.Start:                  
                    // The start button is kept selected on every frame of this state.
                    btnStart.isSelected(true);

                    //get user input
                    for (PlayerIndex index = PlayerIndex.One; index <= PlayerIndex.Four; index += 1)
                    {
                        // Any of the four pads may claim the game. The first connected pad whose
                        // Start press passes the test becomes player.controllerIndex, and break
                        // leaves the loop so later pads are not checked.
                        GamePadState padState = GamePad.GetState(index);
                        if (padState.IsConnected)
                        {
                            if (padState.Buttons.Start == ButtonState.Pressed && previousGamePadState.Buttons.Start == ButtonState.Released)
                            {
                                btnStart.clicked = true;
                                player.controllerIndex = index;
                                break;
                            }
                        }
                    }

                    // The button also takes mouse input through its Update.
                    btnStart.Update(currentMouseState, previousMouseState);
                
                    if (btnStart.clicked)
                    {
                        btnStart.clicked = false;

                        // A new SharedSaveDevice is created on each activation. It is registered
                        // as a component, given its event handlers and prompted only while
                        // saveDevice is still null. The DeviceSelected handler below is attached
                        // to it in either case.
                        var device = new SharedSaveDevice();

                        if (saveDevice == null)
                        {
                           // Add storage device so that it gets updated.
                           this.Components.Add(device);

                           // Store it, so we can get at it later.
                           saveDevice = device;

                           // set devices for going back to main menu
                           device.DeviceSelectorCanceled += (s, e) => { e.Response = SaveDeviceEventResponse.Prompt; };
                           // A disconnect sends the game back to the Start screen with the intro
                           // music and asks for a device again. Cancelling the selector simply
                           // prompts again.
                           device.DeviceDisconnected += (s, e) => { gameState = GameStates.Start; Sound.playIntroTrack(); e.Response = SaveDeviceEventResponse.Prompt; };
                           // Closing the reselect prompt goes straight to the main menu.
                           device.DeviceReselectPromptClosed += (s, e) => { gameState = GameStates.MainMenu; };
                           device.PromptForDevice();
                        }
                        
                        // go to selected state
                        device.DeviceSelected += (s, e) =>
                        {
                            // Does nothing unless saveDevice reports ready. Any exception while
                            // loading or saving sends the game to the title-safe screen with
                            // whatever data is in memory.
                            if (saveDevice.IsReady)
                            {
                                try
                                {
                                    if (saveDevice.FileExists(StoreData.containerName, StoreData.fileName))
                                    {
                                        // A saved file replaces the default data object. Its
                                        // settings are copied field by field into Player, Sound
                                        // and Pickups, and player.data is reassigned so Player
                                        // sees the loaded object.
                                        data = StoreData.LoadData(saveDevice);
                                        player.mouseControl = data.mouseControl;
                                        Sound.effectsVolume = data.effectsVolume;
                                        Sound.musicVolume = data.musicVolume;
                                        Sound.changeVolume();
                                        player.data = data;
                                        pickups.unlockShips = data.unlockShips;
                                        player.shipColour = data.shipColour;
                                        player.shipType = data.shipType;
                                        player.changeShip();

                                        // Once the inset has been confirmed in an earlier session,
                                        // it is applied immediately and the adjustment screen is
                                        // skipped.
                                        if (data.titleSafeSet)
                                        {
                                            calculateScreenBounds();
                                            updateScreenBounds();
                                            gameState = GameStates.MainMenu;
                                        }
                                        else
                                            gameState = GameStates.TitleSafe;
                                    }

                                    else
                                    {
                                        // With no file yet, the defaults are written at once so a
                                        // file exists from then on, and the player is sent to set
                                        // the title-safe inset.
                                        StoreData.SaveData(data, saveDevice);
                                        player.data = data;
                                        Sound.effectsVolume = data.effectsVolume;
                                        Sound.musicVolume = data.musicVolume;
                                        Sound.changeVolume();
                                        gameState = GameStates.TitleSafe;
                                    }
                                }
                                catch (Exception)
                                {
                                    gameState = GameStates.TitleSafe;
                                }
                            }         
                        };

                        
                    }

                    break;

                case GameStates.TitleSafe:
                    // Only the pad at player.controllerIndex adjusts the inset. A lowers
                    // titleSafeArea by 0.01 and B raises it. Each range check is made before the
                    // step, so the value stays within about -0.21 to 0.21.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released)
                    {
                        if(data.titleSafeArea >= -0.2) //20% = 10% edge so in both directions its 20%
                            data.titleSafeArea -= 0.01f;
                    }

                    else if (currentGamePadState.Buttons.B == ButtonState.Pressed && previousGamePadState.Buttons.B == ButtonState.Released)
                    {
                        if (data.titleSafeArea <= 0.2)
                            data.titleSafeArea += 0.01f;
                    }

                    else if (currentGamePadState.Buttons.Start == ButtonState.Pressed && previousGamePadState.Buttons.Start == ButtonState.Released)
                    {
                        // Start confirms the inset. titleSafeSet is recorded so later loads skip
                        // this screen, the data is saved when the device is ready, and the main
                        // menu follows.
                        data.titleSafeSet = true;

                        if (saveDevice.IsReady)
                            if (saveDevice != null)
                                StoreData.SaveData(data, saveDevice);

                        gameState = GameStates.MainMenu;
                    }

                    // Bounds are recomputed on every frame of this state. The title-safe image,
                    // drawn into screenBounds, therefore reflects each step as soon as it is made,
                    // and every button moves with it.
                    calculateScreenBounds();
                    updateScreenBounds();

                    break;

                case GameStates.MainMenu:
                                        
                    // Gamepad focus moves along the vertical chain Play, Options, Instructions,
                    // Exit and, in trial mode only, Full Game. The else-if chain allows one move
                    // per frame, and when no button holds focus Play is selected. A move needs a
                    // fresh D-pad or left-stick press.
                    if (btnPlay.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnPlay.isSelected(false);
                            btnOptions.isSelected(true);
                        }
                    }
                    else if (btnOptions.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnOptions.isSelected(false);
                            btnInstructions.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnOptions.isSelected(false);
                            btnPlay.isSelected(true);
                        }
                    }
                    else if (btnInstructions.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnInstructions.isSelected(false);
                            btnExit.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnInstructions.isSelected(false);
                            btnOptions.isSelected(true);
                        }
                    }
                    else if (btnExit.selected)
                    {
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnExit.isSelected(false);
                            btnInstructions.isSelected(true);
                        }
                        if (Guide.IsTrialMode)
                        {
                            if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                            {
                                btnExit.isSelected(false);
                                btnFullGame.isSelected(true);
                            }
                        }
                    }
                    else if (btnFullGame.selected)
                    {
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnFullGame.isSelected(false);
                            btnExit.isSelected(true);
                        }
                    }
                    else
                        btnPlay.isSelected(true);
                    
                    // A fresh A press clicks whichever button holds focus; the click is acted on
                    // further down in this same frame.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released)
                    {
                        if (btnPlay.selected)
                            btnPlay.clicked = true;
                        else if (btnOptions.selected)
                            btnOptions.clicked = true;
                        else if (btnInstructions.selected)
                            btnInstructions.clicked = true;
                        else if (btnExit.selected)
                            btnExit.clicked = true;
                        else if (btnFullGame.selected)
                            btnFullGame.clicked = true;
                    }
                    
                    // Trial-only purchase flow. It runs when Full Game was clicked or a finished
                    // game set purchaseFull, and waits while the guide is visible. Both flags are
                    // cleared first, so one request opens one guide screen.
                    if (Guide.IsTrialMode)
                    {
                        if ((purchaseFull || btnFullGame.clicked) && !Guide.IsVisible)
                        {
                            try
                            {
                                purchaseFull = false;
                                btnFullGame.clicked = false;

                                // The marketplace opens only for a gamer signed in on the active
                                // controller. Otherwise the sign-in guide is shown for that
                                // controller, and the purchase must be requested again afterwards.
                                if (Gamer.SignedInGamers.Cast<SignedInGamer>().Any(x => x.PlayerIndex == player.controllerIndex))
                                {
                                    Guide.ShowMarketplace(player.controllerIndex);
                                    purchaseFull = false;
                                }
                                else
                                    Guide.ShowSignIn((int)player.controllerIndex, true);
                            }
                            catch (Exception)
                            {
                                // Any exception from the guide calls is reported in a warning
                                // message box with a single OK button.
                                List<string> buttons = new List<string>();
                                buttons.Add("OK");
                                Guide.BeginShowMessageBox("Error Occured During Purchase", "The account you are using to purchase the game does not have the privilege to complete the purchase. Please sign into a valid account before attempting to purchase.", buttons, 0, MessageBoxIcon.Warning, null, null);
                            }
                        }

                        btnFullGame.Update(currentMouseState, previousMouseState);

                    }
                    //mouse/touch controls
                    IsMouseVisible = true;

                    // Mouse input reaches each main-menu button through its Update; Full Game is
                    // updated above only in trial mode.
                    btnPlay.Update(currentMouseState, previousMouseState);
                    btnOptions.Update(currentMouseState, previousMouseState);
                    btnInstructions.Update(currentMouseState, previousMouseState);
                    btnExit.Update(currentMouseState, previousMouseState);

                    // The default-ship reminder is set on each menu frame while ship type 1 with
                    // colour 1 is in use, and cleared otherwise. During play it is dismissed with
                    // Enter or B.
                    if (player.shipType == 1 && player.shipColour == 1)
                        showMessage = true;
                    else
                        showMessage = false;

                    if (btnPlay.clicked)
                    {
                        // On the first play, Play redirects to the instructions by setting the
                        // Instructions click, which is handled a few lines below in the same
                        // frame. data.firstPlay is cleared only in the GameOver state.
                        if (data.firstPlay)
                        {
                            btnPlay.clicked = false;
                            btnInstructions.clicked = true;
                        }
                        else
                        {
                            btnPlay.clicked = false;
                            IsMouseVisible = false;
                            // restart(true) resets the run before the state changes, so the first
                            // Playing frame starts with totalTime at zero.
                            restart(true);
                            gameState = GameStates.Playing;
                        }
                    }
                    
                    if (btnOptions.clicked)
                    {
                        btnOptions.clicked = false;
                        gameState = GameStates.Options;
                    }

                    if (btnInstructions.clicked)
                    {
                        btnInstructions.clicked = false;
                        gameState = GameStates.Instructions;
                    }

                    // Exit is called as soon as the click is seen; nothing is saved here.
                    if (btnExit.clicked)
                        this.Exit();

                    // Music is paused while the window is inactive and resumed when it is active;
                    // this is checked on every menu frame.
                    if (!IsActive)
                        Sound.pauseTrack(true);
                    else
                        Sound.pauseTrack(false);

                    break;
                case GameStates.Instructions:
                    // Three-button gamepad chain: Play, control toggle, Main Menu. The same
                    // one-move-per-frame rule applies, with Play as the fallback focus.
                    if (btnInstructionsPlay.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnInstructionsPlay.isSelected(false);
                            btnInstructionsMouseControl.isSelected(true);
                        }
                    }
                    else if (btnInstructionsMouseControl.selected)
                    {
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnInstructionsMouseControl.isSelected(false);
                            btnInstructionsPlay.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnInstructionsMouseControl.isSelected(false);
                            btnInstructionsMainMenu.isSelected(true);
                        }
                    }
                    else if (btnInstructionsMainMenu.selected)
                    {
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnInstructionsMainMenu.isSelected(false);
                            btnInstructionsMouseControl.isSelected(true);
                        }
                    }
                    else
                        btnInstructionsPlay.isSelected(true);

                    if (currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released)
                    {
                        if (btnInstructionsPlay.selected)
                            btnInstructionsPlay.clicked = true;
                        else if (btnInstructionsMouseControl.selected)
                            btnInstructionsMouseControl.clicked = true;
                        else if (btnInstructionsMainMenu.selected)
                            btnInstructionsMainMenu.clicked = true;
                    }

                    //mouse/touch controls
                    btnInstructionsPlay.Update(currentMouseState, previousMouseState);
                    btnInstructionsMouseControl.Update(currentMouseState, previousMouseState);
                    btnInstructionsMainMenu.Update(currentMouseState, previousMouseState);

                    if (btnInstructionsPlay.clicked)
                    {
                        btnInstructionsPlay.clicked = false;
                        IsMouseVisible = false;
                        restart(true);
                        gameState = GameStates.Playing;
                    }

                    // Toggles player.mouseControl only. The value reaches data, and so the save
                    // file, only when the options screen is left through its main-menu button.
                    if (btnInstructionsMouseControl.clicked)
                    {
                        btnInstructionsMouseControl.clicked = false;
                        if (player.mouseControl)
                            player.mouseControl = false;
                        else
                            player.mouseControl = true;
                    }

                    if (btnInstructionsMainMenu.clicked)
                    {
                        btnInstructionsMainMenu.clicked = false;
                        gameState = GameStates.MainMenu;
                    }

                    if (!IsActive)
                        Sound.pauseTrack(true);
                    else
                        Sound.pauseTrack(false);
                    break;

                // The options gamepad chain runs Title Safe, control toggle, Music, Effects,
                // Clear, Main Menu. Music and Effects cannot be clicked with A; they are adjusted
                // with left and right.
                case GameStates.Options:

                    //keyboard/xbox controls
                    if (btnTitleSafe.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnTitleSafe.isSelected(false);
                            btnMouseControl.isSelected(true);
                        }
                    }
                    else if (btnMouseControl.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnMouseControl.isSelected(false);
                            btnMusic.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnMouseControl.isSelected(false);
                            btnTitleSafe.isSelected(true);
                        }
                    }
                    else if (btnMusic.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnMusic.isSelected(false);
                            btnEffects.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnMusic.isSelected(false);
                            btnMouseControl.isSelected(true);
                        }
                    }
                    else if (btnEffects.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnEffects.isSelected(false);
                            btnClear.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnEffects.isSelected(false);
                            btnMusic.isSelected(true);
                        }
                    }
                    else if (btnClear.selected)
                    {
                        if (currentGamePadState.DPad.Down == ButtonState.Pressed && previousGamePadState.DPad.Down == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickDown) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickDown))
                        {
                            btnClear.isSelected(false);
                            btnOptionsMainMenu.isSelected(true);
                        }
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnClear.isSelected(false);
                            btnEffects.isSelected(true);
                        }
                    }
                    else if (btnOptionsMainMenu.selected)
                    {
                        if (currentGamePadState.DPad.Up == ButtonState.Pressed && previousGamePadState.DPad.Up == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickUp) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickUp))
                        {
                            btnOptionsMainMenu.isSelected(false);
                            btnClear.isSelected(true);
                        }
                    }
                    else
                        btnTitleSafe.isSelected(true);

                    // One of these inputs is honoured per frame, in this order: A on the focused
                    // row, right shoulder, left shoulder, then left or right on a volume row. The
                    // shoulders change the ship whatever row has focus.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released)
                    {
                        if (btnTitleSafe.selected)
                            btnTitleSafe.clicked = true;
                        else if (btnMouseControl.selected)
                            btnMouseControl.clicked = true;
                        else if (btnClear.selected)
                            btnClear.clicked = true;
                        else if (btnOptionsMainMenu.selected)
                            btnOptionsMainMenu.clicked = true;
                    }
                    else if (currentGamePadState.Buttons.RightShoulder == ButtonState.Pressed && previousGamePadState.Buttons.RightShoulder == ButtonState.Released)
                    {
                        btnShipRight.clicked = true;
                    }
                    else if (currentGamePadState.Buttons.LeftShoulder == ButtonState.Pressed && previousGamePadState.Buttons.LeftShoulder == ButtonState.Released)
                    {
                        btnShipLeft.clicked = true;
                    }
                    else if (currentGamePadState.DPad.Left == ButtonState.Pressed && previousGamePadState.DPad.Left == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickLeft) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickLeft))
                    {
                        if (btnMusic.selected)
                            btnMusicLeft.clicked = true;
                        else if (btnEffects.selected)
                            btnEffectsLeft.clicked = true;
                    }
                    else if (currentGamePadState.DPad.Right == ButtonState.Pressed && previousGamePadState.DPad.Right == ButtonState.Released || currentGamePadState.IsButtonDown(Buttons.LeftThumbstickRight) && previousGamePadState.IsButtonUp(Buttons.LeftThumbstickRight))
                    {
                        if (btnMusic.selected)
                            btnMusicRight.clicked = true;
                        else if (btnEffects.selected)
                            btnEffectsRight.clicked = true;
                    }
                   
                    //mouse/touch controls
                    btnOptionsMainMenu.Update(currentMouseState, previousMouseState);
                    btnMouseControl.Update(currentMouseState, previousMouseState);
                    btnClear.Update(currentMouseState, previousMouseState);
                    btnShipLeft.Update(currentMouseState, previousMouseState);
                    btnShipRight.Update(currentMouseState, previousMouseState);
                    btnMusicLeft.Update(currentMouseState, previousMouseState);
                    btnMusicRight.Update(currentMouseState, previousMouseState);
                    btnEffectsLeft.Update(currentMouseState, previousMouseState);
                    btnEffectsRight.Update(currentMouseState, previousMouseState);
                    btnMusic.Update(currentMouseState, previousMouseState);
                    btnEffects.Update(currentMouseState, previousMouseState);
                    // Every options button, including the volume labels and ship arrows, also
                    // takes mouse input.
                    btnTitleSafe.Update(currentMouseState, previousMouseState);

                    // Going to the title-safe screen copies nothing into data. Volume, control and
                    // ship choices reach data only through the options main-menu button.
                    if (btnTitleSafe.clicked)
                    {
                        btnTitleSafe.clicked = false;
                        gameState = GameStates.TitleSafe;
                    }

                    // Steps the colour down through 1 to maxColours, wrapping to maxColours. On
                    // the wrap the type moves up from 1 or down from maxTypes, and is unchanged in
                    // between. Example: type 1 colour 1 becomes type 2 at colour maxColours.
                    if (btnShipLeft.clicked)
                    {
                        btnShipLeft.clicked = false;

                        //temporarily moving lower types down if
                        if (player.shipColour <= 1)
                        {
                            if (player.shipType <= 1)
                                player.shipType += 1;
                            else if (player.shipType >= player.maxTypes)
                                player.shipType -= 1;

                            player.shipColour = player.maxColours;
                        }
                        else
                        {
                            player.shipColour--;
                        }

                        // changeShip is called after every type or colour change, here and after a
                        // save is loaded. Locked combinations can still be previewed; they are
                        // replaced when the screen is left.
                        player.changeShip();

                    }
                    // Mirror of the left arrow: the colour steps up and wraps to 1, with the same
                    // type shift on the wrap. Example: type 1 at maxColours becomes type 2 colour
                    // 1.
                    if (btnShipRight.clicked)
                    {
                        btnShipRight.clicked = false;
                        if (player.shipColour >= player.maxColours)
                        {
                            if (player.shipType <= 1)
                                player.shipType += 1;
                            else if (player.shipType >= player.maxTypes)
                                player.shipType -= 1;

                            player.shipColour = 1;
                        }
                        else
                        {
                            player.shipColour++;
                        }
                        player.changeShip();
                    }

                    // Volume steps happen inside Sound; the new values are copied into data only
                    // by the main-menu button below.
                    if (btnMusicLeft.clicked)
                    {
                        btnMusicLeft.clicked = false;
                        Sound.changeMusicVolume(false);                       
                    }

                    if (btnMusicRight.clicked)
                    {
                        btnMusicRight.clicked = false;
                        Sound.changeMusicVolume(true);
                    }

                    if (btnEffectsLeft.clicked)
                    {
                        btnEffectsLeft.clicked = false;
                        Sound.changeEffectsVolume(false);
                    }

                    if (btnEffectsRight.clicked)
                    {
                        btnEffectsRight.clicked = false;
                        Sound.changeEffectsVolume(true);
                    }
                   
                    if (btnMouseControl.clicked)
                    {
                        btnMouseControl.clicked = false;
                        if (player.mouseControl)
                            player.mouseControl = false;
                        else
                            player.mouseControl = true;
                    }

                    // Clear resets the stored high score and level in memory; the change reaches
                    // storage the next time data is saved.
                    if (btnClear.clicked)
                    {
                        btnClear.clicked = false;
                        data.level = 1;
                        data.score = 0;
                    }

                    // Leaving the options copies the volumes and control mode into data and falls
                    // back to the default ship if the previewed one is locked. It then stores the
                    // ship choice and saves when the device is ready.
                    if (btnOptionsMainMenu.clicked)
                    {
                        btnOptionsMainMenu.clicked = false;

                        //incase of defaults for pickup ships
                        data.effectsVolume = Sound.effectsVolume;
                        data.musicVolume = Sound.musicVolume;
                        data.mouseControl = player.mouseControl;

                        // getLocked takes zero-based indices, hence the minus ones on the
                        // one-based type and colour.
                        if (player.getLocked(player.shipType - 1, player.shipColour - 1))
                        {
                            player.shipType = 1;
                            player.shipColour = 1;
                            player.changeShip();
                        }

                        data.shipColour = player.shipColour;
                        data.shipType = player.shipType;

                        if (saveDevice.IsReady)
                            if (saveDevice != null)
                                StoreData.SaveData(data, saveDevice);

                        gameState = GameStates.MainMenu;
                    }

                    if (!IsActive)
                        Sound.pauseTrack(true);
                    else
                        Sound.pauseTrack(false);


                    break;

                case GameStates.Playing:             

                    // totalTime counts seconds within the current level and wraps at
                    // levelIncrement, 60. Example: 59.99 plus a 0.0167-second step gives 60.0067,
                    // which wraps to 0.0067.
                    totalTime += (float)gameTime.ElapsedGameTime.TotalSeconds; //in seconds
                    totalTime %= levelIncrement;

                    // All moving parts advance first and collisions are tested afterwards, so each
                    // check sees this frame's positions. Explosions update after collisions.
                    player.Update(gameTime);
                    enemies.Update(gameTime);
                    background.Update(gameTime);
                    pickups.Update(gameTime);
                    points.Update(gameTime);

                    collision.checkCollisions();

                    explosions.Update(gameTime);

                    // The particle emitter follows the player's sprite position, and the player's
                    // accelerating flag is passed to the engine's Update.
                    particleEngine.EmitterLocation = player.playerSprite._position;
                    particleEngine.Update(player.playerSprite.isAccelerating);

                    if (showMessage)
                    {
                        if (currentKey.IsKeyDown(Keys.Enter) && previousKey.IsKeyUp(Keys.Enter) || currentGamePadState.Buttons.B == ButtonState.Pressed && previousGamePadState.Buttons.B == ButtonState.Released)
                        {
                            showMessage = false;
                        }
                    }

                    // S or A toggles slow motion, but only while some of the 30-second budget
                    // remains. Entering and leaving play their own sounds.
                    if ((currentKey.IsKeyDown(Keys.S) && previousKey.IsKeyUp(Keys.S) || currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released) && slowTimer >= 0)
                    {
                        if (StoreData.slowMotion)
                        {
                            StoreData.slowMotion = false;
                            Sound.playExitSlowMotion();
                        }
                        else
                        {
                            StoreData.slowMotion = true;
                            Sound.playEnterSlowMotion();
                        }
                    }

                    // The budget drains only while slow motion is on and is refilled only by
                    // restart(true), so it lasts for the whole run across lives. Example: with
                    // 0.01 s left, a 0.0167 s frame leaves -0.0067. On the next frame the first
                    // test fails, and the second turns slow motion off.
                    if (StoreData.slowMotion && slowTimer >= 0)
                        slowTimer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                    else if (StoreData.slowMotion && slowTimer <= 0)
                    {
                        StoreData.slowMotion = false;
                        Sound.playExitSlowMotion();
                    }

                    // On a death, lives drop by one, deathTimer restarts for the delay and slow
                    // motion ends. Zero lives leads to GameOver, any other count to Dead.
                    if (player.dead)
                    {
                        deathTimer = 0;
                        player.playerSprite.isAccelerating = false;
                        player.livesRemaining--;

                        if (StoreData.slowMotion)
                        {
                            StoreData.slowMotion = false;
                            Sound.playExitSlowMotion();
                        }

                        if (player.livesRemaining <= 0)
                            gameState = GameStates.GameOver;
                        else
                            gameState = GameStates.Dead;
                    }

                    // These checks run after the death check, so a pause on the same frame
                    // replaces Dead or GameOver. Resuming from the pause screen returns to Dead
                    // while player.dead is set.
                    if (currentKey.IsKeyDown(Keys.Escape) && previousKey.IsKeyUp(Keys.Escape) || !IsActive)
                        gameState = GameStates.Paused;

                    // Opening the guide or disconnecting the active pad also pauses.
                    if ((currentGamePadState.Buttons.Start == ButtonState.Pressed && previousGamePadState.Buttons.Start == ButtonState.Released) || Guide.IsVisible || !GamePad.GetState(player.controllerIndex).IsConnected)
                        gameState = GameStates.Paused;

                    // The level rises on the frame totalTime has just wrapped, so the window is
                    // this frame's step: it is hit exactly once per wrap at any frame rate.
                    float totalTimeRange = (float)gameTime.ElapsedGameTime.TotalSeconds;
                    
                    // Right after restart(true) totalTime is 0, so on the first Playing frame it
                    // equals the frame step and the level is raised at once.
                    if (totalTime <= totalTimeRange)
                    {
                        player.level++;

                        // In trial mode, passing level 3 ends the run. Lives are set to one and
                        // the player is marked dead, so when the death check decrements lives the
                        // result is zero and GameOver is chosen; Draw then shows END OF TRIAL.
                        if (player.level > 3 && Guide.IsTrialMode)
                        {
                            player.livesRemaining = 1;
                            player.dead = true;
                        }
                        else
                        {
                            incrementLevel();
                        }
                    }

                    break;
                case GameStates.Dead:
                    // The world keeps running behind the countdown. deathTimer counts up to
                    // deadFor, 5 seconds, while totalTime is not advanced, so the level timer
                    // waits.
                    deathTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    player.Update(gameTime);
                    enemies.Update(gameTime);
                    background.Update(gameTime);
                    pickups.Update(gameTime);
                    points.Update(gameTime);

                    collision.checkCollisions();

                    explosions.Update(gameTime);

                    particleEngine.EmitterLocation = player.playerSprite._position;
                    particleEngine.Update(player.playerSprite.isAccelerating);

                    // Respawn: restart(false) resets only the player, pickups are cleared and
                    // givePickup(8) is called, then play resumes. totalTime and the slow-motion
                    // budget are left unchanged.
                    if (deathTimer >= deadFor)
                    {
                        restart(false);
                        pickups.resetPickups();
                        pickups.givePickup(8);
                        gameState = GameStates.Playing;
                    }

                    // The same pause rules as in Playing, so the respawn delay can be paused.
                    if (currentKey.IsKeyDown(Keys.Escape) && previousKey.IsKeyUp(Keys.Escape) || !IsActive)
                        gameState = GameStates.Paused;

                    if ((currentGamePadState.Buttons.Start == ButtonState.Pressed && previousGamePadState.Buttons.Start == ButtonState.Released) || Guide.IsVisible || !GamePad.GetState(player.controllerIndex).IsConnected)
                        gameState = GameStates.Paused;

                    break;

                case GameStates.Paused:
                    // The track is paused on every frame here. Only Continue resumes it; Main Menu
                    // switches to the intro track instead.
                    Sound.pauseTrack(true);

                    // A continues and Back returns to the menu. Escape also continues, tested
                    // together with the Continue click.
                    if (currentGamePadState.Buttons.A == ButtonState.Pressed && previousGamePadState.Buttons.A == ButtonState.Released)
                        btnContinue.clicked = true;
                    else if (currentGamePadState.Buttons.Back == ButtonState.Pressed && previousGamePadState.Buttons.Back == ButtonState.Released)
                        btnMainMenu.clicked = true;

                    //mouse/touch controls
                    IsMouseVisible = true;
                    btnContinue.Update(currentMouseState, previousMouseState);
                    btnMainMenu.Update(currentMouseState, previousMouseState);

                    // Resuming returns to Dead while the player is still dead, so the respawn
                    // countdown carries on from the time already counted.
                    if (btnContinue.clicked || currentKey.IsKeyDown(Keys.Escape) && previousKey.IsKeyUp(Keys.Escape))
                    {
                        btnContinue.clicked = false;
                        IsMouseVisible = false;
                        Sound.pauseTrack(false);

                        if (player.dead)
                            gameState = GameStates.Dead;
                        else
                            gameState = GameStates.Playing;
                    }

                    // Going to the main menu from pause saves nothing; the next Play runs
                    // restart(true) for a fresh run.
                    if (btnMainMenu.clicked)
                    {
                        btnMainMenu.clicked = false;
                        Sound.playIntroTrack();
                        gameState = GameStates.MainMenu;
                    }
                  
                    
                    break;
                case GameStates.GameOver:
                    // As in Dead, the world keeps running while deathTimer counts to five seconds
                    // from the moment the last life was lost.
                    deathTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    player.Update(gameTime);
                    enemies.Update(gameTime);
                    background.Update(gameTime);
                    pickups.Update(gameTime);
                    points.Update(gameTime);
                    collision.checkCollisions();
                    explosions.Update(gameTime);

                    particleEngine.EmitterLocation = player.playerSprite._position;
                    particleEngine.Update(player.playerSprite.isAccelerating);
                    
                    // A higher score replaces the stored score and level and sets highscore. On
                    // later frames the two scores are equal, so the test fails and highscore stays
                    // set.
                    if (player.playerScore > data.score) //if higher score achieved
                    {
                        data.level = player.level;
                        data.score = (int)player.playerScore;
                        highscore = true;
                    }

                    if (data.firstPlay)
                        data.firstPlay = false;

                    // firstPlay is cleared and the unlocked ships are copied into data on every
                    // frame of this state, ready for the save below.
                    data.unlockShips = pickups.unlockShips;
                                        
                    // After the delay, data is saved only outside trial mode and when the device
                    // is ready. purchaseFull is then set, so a trial player meets the purchase
                    // prompt back at the main menu.
                    if (deathTimer >= deadFor)
                    {
                        //only save if the player isn't in trial mode
                        if (saveDevice.IsReady)
                            if (saveDevice != null)
                                if (!Guide.IsTrialMode)
                                    StoreData.SaveData(data, saveDevice);

                        purchaseFull = true;

                        Sound.playIntroTrack();

                        gameState = GameStates.MainMenu;
                    }

                    break;
            }

            // Previous states are stored after the switch even when a case changed gameState. The
            // new state's first frame therefore compares against this frame's input, and one press
            // cannot act in two states.
            previousMouseState = currentMouseState;
            previousKey = currentKey;
            previousGamePadState = currentGamePadState;
            base.Update(gameTime);
        }

        private void incrementLevel()
        {

            // Only levels above 1 earn the sound and bonus. The bonus is (60 / 2 * level) / 2 in
            // integer maths, 15 points per level. Example: level 4 gives (30 * 4) / 2 = 60 points,
            // shown as floating text at the player's position.
            if (player.level > 1)
            {
                Sound.playLevelUp();
                //apply points for completing level
                int levelPoints = (levelIncrement / 2 * player.level) / 2; //using total time range for points doesn't make sense
                player.playerScore += levelPoints;
                points.newPoints(player.playerSprite._position, "LEVEL UP +" + levelPoints, 1.5f);
            }
            // The pickup multiplier grows by 0.1 per level while it is at most 2.0, so it stops
            // near 2.1. Draw multiplies the pickup duration by it for the countdown.
            if (pickups.multiplier <= 2.0f)
                pickups.multiplier += 0.1f;

            // Enemy difficulty rises on every level change, including the first.
            enemies.increaseDifficulty();
        }

        /// <summary>
        /// Draw method and all the rest of it...
        /// </summary>
        
        protected override void Draw(GameTime gameTime)
        {
            // A single SpriteBatch pass with default settings draws in call order, so later calls
            // appear on top. Each state block below adds its own layer.
            GraphicsDevice.Clear(Color.Black);

            spriteBatch.Begin();
            // rect is the full viewport for menu backgrounds, while text and gameplay use
            // screenBounds. Backgrounds therefore fill the screen even when the title-safe inset
            // is set.
            Rectangle rect = new Rectangle(0, 0, GraphicsDevice.Viewport.Width, GraphicsDevice.Viewport.Height);

            if(gameState == GameStates.Start)
            {
                spriteBatch.Draw(startMenu, rect, Color.White);
                btnStart.Draw(spriteBatch);
            }

            if (gameState == GameStates.TitleSafe)
            {
                // The title-safe image is stretched into screenBounds, so its edges show the
                // current inset while it is being adjusted.
                spriteBatch.Draw(titlesafeImage, screenBounds, Color.White);
            }

            if (gameState == GameStates.MainMenu)
            {
                // Trial mode hides the stored high score.
                string highscoreText = "HIGHSCORE: TRIAL VERSION";

                if (!Guide.IsTrialMode)
                    highscoreText = "HIGHSCORE: " + data.score + " (LEVEL: " + data.level + ")";

                spriteBatch.Draw(mainMenu, rect, Color.White);
                spriteBatch.DrawString(font, highscoreText, textPosition, Color.White);
                btnPlay.Draw(spriteBatch);
                btnOptions.Draw(spriteBatch);
                btnInstructions.Draw(spriteBatch);
                btnExit.Draw(spriteBatch);
                if(Guide.IsTrialMode)
                    btnFullGame.Draw(spriteBatch);
            }

            // Gameplay layers are drawn for Playing, Paused, Dead and GameOver, so the world stays
            // visible behind the pause, countdown and game-over overlays.
            if ((gameState == GameStates.Playing || gameState == GameStates.Paused || gameState == GameStates.Dead || gameState == GameStates.GameOver))
            {
                background.Draw(spriteBatch);

                string defaultShipString = "YOU ARE USING THE DEFAULT SHIP. VISIT THE OPTIONS MENU TO EQUIP NEW SHIPS THAT YOU HAVE UNLOCKED. DISMISS";
                // The measured height of the long message serves as the line height for stacking
                // the score, ammo and lives lines.
                Vector2 messageLength = font.MeasureString(defaultShipString);
                
                // The HUD text is drawn before the world sprites, so sprites crossing the corner
                // cover it.
                spriteBatch.DrawString(font, "SCORE: " + player.playerScore + " (LEVEL: " + player.level + ")", textPosition, Color.White);
                spriteBatch.DrawString(font, "AMMO: " + player.playerAmmo, new Vector2(textPosition.X, textPosition.Y + messageLength.Y), Color.White);
                spriteBatch.DrawString(font, "LIVES: " + player.livesRemaining, new Vector2(textPosition.X, textPosition.Y + messageLength.Y * 2), Color.White);

                if (showMessage)
                {
                    // Centred horizontally on screenBounds and placed two text lines above its
                    // bottom edge.
                    spriteBatch.DrawString(font, defaultShipString, new Vector2(screenBounds.Width / 2 - messageLength.X / 2, screenBounds.Height - messageLength.Y * 2)
                        , Color.White);
                }
                
                string pickupString = "";
                if (player.activePickup != null && !player.dead)
                {
                    // Seconds left on the active pickup: the scaled duration and the elapsed timer
                    // are each truncated, then subtracted. Example: activeFor 10 with multiplier
                    // 1.5 gives 15, and a timer of 4.7 gives 4, so 11 is shown.
                    pickupString = player.activePickup + " " + ((int)(pickups.activeFor * pickups.multiplier) - (int)pickups.activeTimer);
                }
                
                explosions.Draw(spriteBatch);
                enemies.Draw(spriteBatch);
                pickups.Draw(spriteBatch);
                particleEngine.Draw(spriteBatch);
                player.Draw(spriteBatch);
                points.Draw(spriteBatch);

                // The pickup countdown and the slow-motion seconds sit 30 design pixels above the
                // player, to its right and left respectively, at 0.8 scale.
                spriteBatch.DrawString(font, pickupString, new Vector2(player.playerSprite._position.X + 30 / StoreData.resolutionScale, player.playerSprite._position.Y + -30 / StoreData.resolutionScale), Color.White,
                    0, Vector2.Zero, .8f, SpriteEffects.None, 0f);

                // (int)slowTimer truncates, so the last second of the budget shows as 0s.
                if (StoreData.slowMotion)
                    spriteBatch.DrawString(font, (int)slowTimer + "s", new Vector2(player.playerSprite._position.X - 50 / StoreData.resolutionScale, player.playerSprite._position.Y + -30 / StoreData.resolutionScale), Color.White,
                    0, Vector2.Zero, .8f, SpriteEffects.None, 0f);


                if (showMessage)
                {
                    // This prompt image starts at the right end of the centred message, is scaled
                    // by resolutionScale and rests on the bottom of screenBounds.
                    spriteBatch.Draw(xboxButtons[1], new Rectangle((int)(screenBounds.Width / 2 + messageLength.X / 2), (int)(screenBounds.Height - xboxButtons[1].Height/StoreData.resolutionScale), (int)(xboxButtons[1].Width/StoreData.resolutionScale), (int)(xboxButtons[1].Height/StoreData.resolutionScale)), Color.White);
                }
                
            }

            if (gameState == GameStates.Dead)
            {
                // Both values are truncated before subtracting. Example: deathTimer 2.3 shows 5 -
                // 2 = 3, so each number stays for a full second.
                spriteBatch.DrawString(font, ((int)deadFor - (int)deathTimer).ToString(), new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), Color.White);
            }

            if (gameState == GameStates.Options)
            {
                // Options draw order: background, buttons, ship preview, lock or pickup text,
                // credits, value labels, then prompt images over the ship arrows.
                spriteBatch.Draw(optionsMenu, rect, Color.White);
                btnOptionsMainMenu.Draw(spriteBatch);
                btnMouseControl.Draw(spriteBatch);
                btnClear.Draw(spriteBatch);
                btnMusicLeft.Draw(spriteBatch);
                btnMusicRight.Draw(spriteBatch);
                btnEffectsLeft.Draw(spriteBatch);
                btnEffectsRight.Draw(spriteBatch);
                btnMusic.Draw(spriteBatch);
                btnEffects.Draw(spriteBatch);
                btnTitleSafe.Draw(spriteBatch);
                
                //display current ship
                Vector2 shipPosition = new Vector2(btnShipLeft.position.X + btnShipLeft.rectangle.Width + btnShipLeft.rectangle.Width/3, btnShipLeft.position.Y);
                
                // The preview sits to the right of the left arrow by one and a third arrow widths,
                // at the arrow's height. It draws the player's current source rectangle from the
                // sprite sheet, scaled by resolutionScale.
                spriteBatch.Draw(playerSpriteSheet, new Rectangle((int)shipPosition.X, (int)shipPosition.Y, (int)(player.ship.Width/StoreData.resolutionScale), (int)(player.ship.Height/StoreData.resolutionScale)), player.ship, Color.White);
            
                // A locked combination gets the lock image, drawn square from its width alone, and
                // the unlock text centred below the ship row. An unlocked one shows its pickup
                // text there instead.
                if (player.getLocked(player.shipType - 1, player.shipColour - 1))
                {
                    Vector2 length = font.MeasureString(player.getUnlockString());
                    spriteBatch.Draw(locked, new Rectangle((int)shipPosition.X, (int)shipPosition.Y, (int)(locked.Width/StoreData.resolutionScale), (int)(locked.Width/StoreData.resolutionScale)), Color.White);
                    spriteBatch.DrawString(font, player.getUnlockString(), new Vector2(screenBounds.Width / 2 - length.X/2, screenBounds.Height/2 + buttonPos(6) + length.Y * 2), Color.White);
                }
                else
                {
                    Vector2 length = font.MeasureString(player.getPickupString());
                    spriteBatch.DrawString(font, player.getPickupString(), new Vector2(screenBounds.Width / 2 - length.X / 2, screenBounds.Height / 2 + buttonPos(6) + length.Y * 2), Color.White);
                }
                
                string mouseString;
                string creatorString = "GAME CREATED BY ALEX DOE - @ExampleDev", artistTextString = "ART BY SAM ROE, ALEX DOE, KIM POE - @ExampleArtist", musicString = "MUSIC BY LEE MOE - @ExampleMusic";                

                // The label reads ON when player.mouseControl is false; the instructions screen
                // uses the same mapping.
                if (!player.mouseControl)
                    mouseString = "ON";
                else
                    mouseString = "OFF";

                // The height of a sample string spaces the three credit lines below the HUD text
                // position.
                Vector2 textHeight = font.MeasureString("STRING");

                spriteBatch.DrawString(font, creatorString, textPosition, Color.White);
                spriteBatch.DrawString(font, artistTextString, new Vector2(textPosition.X, textPosition.Y + textHeight.Y), Color.White);
                spriteBatch.DrawString(font, musicString, new Vector2(textPosition.X, textPosition.Y + textHeight.Y * 2), Color.White);

                // Value labels sit 20 pixels right of their button and a third of its height down:
                // the control state by its button, the volumes after the right arrows.
                spriteBatch.DrawString(font, mouseString, new Vector2(btnMouseControl.position.X + btnMouseControl.size.X + 20, btnMouseControl.position.Y + btnMouseControl.size.Y/3), Color.White);
                spriteBatch.DrawString(font, Sound.getEffectsVolume().ToString(), new Vector2(btnEffectsRight.position.X + btnEffectsRight.size.X + 20, btnEffectsRight.position.Y + btnEffectsRight.size.Y/3), Color.White);
                spriteBatch.DrawString(font, Sound.getMusicVolume().ToString(), new Vector2(btnMusicRight.position.X + btnMusicRight.size.X + 20, btnMusicRight.position.Y + btnMusicRight.size.Y/3), Color.White);

                // Prompt images are drawn over the ship arrows, sharing each arrow's top-left
                // corner.
                spriteBatch.Draw(xboxButtons[6], new Rectangle((int)btnShipLeft.position.X, (int)btnShipLeft.position.Y, (int)(xboxButtons[6].Width/StoreData.resolutionScale), (int)(xboxButtons[6].Height/StoreData.resolutionScale)), Color.White);
                spriteBatch.Draw(xboxButtons[7], new Rectangle((int)btnShipRight.position.X, (int)btnShipRight.position.Y, (int)(xboxButtons[7].Width/StoreData.resolutionScale), (int)(xboxButtons[7].Height/StoreData.resolutionScale)), Color.White);
            }

            if (gameState == GameStates.Instructions)
            {
                string mouseString = "";
                
                // The thumbstick image is used when mouseControl is true and the trigger image
                // otherwise. The choice is made every frame, so a toggle shows at once.
                if (player.mouseControl)
                   instructions = thumbstickinstructions;
                else
                    instructions = triggerinstructions;

                if (!player.mouseControl)
                    mouseString = "ON";
                else
                    mouseString = "OFF";

                spriteBatch.Draw(instructions, rect, Color.White);

                spriteBatch.DrawString(font, mouseString, new Vector2(btnInstructionsMouseControl.position.X + btnInstructionsMouseControl.size.X + 20, btnInstructionsMouseControl.position.Y + btnInstructionsMouseControl.size.Y / 3), Color.White);
                btnInstructionsPlay.Draw(spriteBatch);
                btnInstructionsMouseControl.Draw(spriteBatch);
                btnInstructionsMainMenu.Draw(spriteBatch);
            }

            if (gameState == GameStates.Paused)
            {
                spriteBatch.Draw(pauseMenu, rect, Color.White);
                btnContinue.Draw(spriteBatch);
                btnMainMenu.Draw(spriteBatch);

                // A pause during the respawn delay still shows the remaining countdown.
                if (player.dead)
                {
                    spriteBatch.DrawString(font, ((int)deadFor - (int)deathTimer).ToString(), new Vector2(GraphicsDevice.Viewport.Width / 2, GraphicsDevice.Viewport.Height / 2), Color.White);
                }

                // Prompt images sit directly left of Continue and Main Menu, their right edge on
                // the button's position.
                spriteBatch.Draw(xboxButtons[0], new Rectangle((int)(btnContinue.position.X - xboxButtons[0].Width/StoreData.resolutionScale), (int)(btnContinue.position.Y), (int)(xboxButtons[0].Width/StoreData.resolutionScale), (int)(xboxButtons[0].Height/StoreData.resolutionScale)), Color.White);
                spriteBatch.Draw(xboxButtons[4], new Rectangle((int)(btnMainMenu.position.X - xboxButtons[4].Width/StoreData.resolutionScale), (int)(btnMainMenu.position.Y), (int)(xboxButtons[4].Width/StoreData.resolutionScale), (int)(xboxButtons[4].Height/StoreData.resolutionScale)), Color.White);
            
            }

            if (gameState == GameStates.GameOver)
            {
                spriteBatch.Draw(gameOver, rect, Color.White);
                string getFullGameText = "";

                // END OF TRIAL appears when a trial run ended by passing level 3.
                if (Guide.IsTrialMode && player.level > 3)
                    getFullGameText = "END OF TRIAL";
                string highscoreText = "SCORE: ";

                if (highscore)
                    highscoreText = "NEW HIGHSCORE: ";

                // Only the first line is measured, so the score line is centred and the added
                // trial line starts at the same x.
                Vector2 textLength = font.MeasureString(highscoreText + player.playerScore + " (LEVEL: " + player.level + ")");
                spriteBatch.DrawString(font, highscoreText + player.playerScore + " (LEVEL: " + player.level + ")\n" + getFullGameText, new Vector2(rect.Width / 2 - textLength.X/2, rect.Height / 2), Color.White);
                    
            }
            
            spriteBatch.End();

            // base.Draw lets the registered components, such as the gamer-services and save-device
            // components, draw after the sprite batch has ended.
            base.Draw(gameTime);
        }
    }
}
