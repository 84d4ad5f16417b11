/*
 * Holds the player's ship, cursor, shield and bullet pool. Each Update it reads the gamepad to
 * steer and fire, advances the shot cooldown and clamps the ship and cursor inside the screen.
 * While dead it vibrates the controller for the first 0.3 seconds instead. Timed power-ups change
 * the shot interval, shot speed, movement speed and flags through checkPickups, which applies an
 * effect when its flag is true and restores the defaults when it is false. The ship's type and
 * colour pick a sprite cell and its perks, and unlock state is read from the shared StoreData.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace GSS
{
    class Player
    {
        public Sprite playerSprite;
        /// <summary>
        /// Base speed, divided by resolutionScale when applied; ship choice and the speed pickup
        /// raise it to 300 or 400.
        /// </summary>
        private float playerSpeed = 250;
        private Rectangle screenBounds;
        /// <summary>
        /// Each coasting call keeps 97% of the velocity: e.g. 100 becomes 97, then 94.09.
        /// </summary>
        private float friction = 0.03F;
        public Bullets playerShots;
        /// <summary>
        /// Seconds since the last shot or empty click; shoot acts only once this reaches
        /// minShotTimer, whose default 0.2 allows at most five shots a second.
        /// </summary>
        private float shotTimer = 0;
        float minShotTimer = 0.2F, shotSpeed = 300;
        /// <summary>
        /// Seconds since death; it is reset to 0 on every living Update.
        /// </summary>
        private float vibrationTimer = 0;
        public PlayerIndex controllerIndex = PlayerIndex.One;
        /// <summary>
        /// The flag picks between two gamepad schemes in userInput; both read only the gamepad.
        /// </summary>
        public bool mouseControl = true, dead = false;
        public bool[] playerPickups; //0>follow,1>wavy,2>ammo,3>fast bullets,4>fast shots,5>piercing,6>trail,7>speed,8>shield
        private int initialAmmo = 100;
        public Sprite mouseSprite;
        public Sprite shieldSprite;
        public bool shieldActive = false;
        public string activePickup;
        public float bulletSize = 1.0F;
        public long playerScore;
        public int playerAmmo;
        public int livesRemaining;
        public int level;
        /// <summary>
        /// piercing is set by pickup 5; freeze is set by most timed pickups when applied and
        /// cleared on any restore.
        /// </summary>
        public bool piercing, freeze;
        Rectangle startShip; //sprite which player belongs
        public Rectangle ship; //sprite
        /// <summary>
        /// shipColour and shipType act as 1-based sheet column and row; locked entries are stored
        /// at maxColours * row + col.
        /// </summary>
        public int shipColour = 0, shipType = 0, maxTypes = 2, maxColours = 7, unlockNum = 25;
        public StoreData data;
        /// <summary>
        /// The ship starts at the screen centre. The shield sits at (-100,-100) until it is
        /// activated. changeShip runs last and clears the frames added by the loop, leaving a
        /// single ship cell and setting initialAmmo.
        /// </summary>
        public Player(Texture2D sprite, Texture2D bullets, Texture2D cursorSprite,Texture2D shield, float size, Rectangle screenBounds, Rectangle startSprite, int shipColour, int shipType, int spriteCount,int maxPickups)
        {
            this.screenBounds = screenBounds;
            this.shipColour = shipColour;
            this.shipType = shipType;
            startShip = startSprite;
            playerPickups = new bool[maxPickups];
            this.playerSprite = new Sprite(sprite, new Vector2(screenBounds.Width / 2, screenBounds.Height / 2), Vector2.Zero, size, screenBounds, startSprite, true);
            mouseSprite = new Sprite(cursorSprite, Vector2.Zero, Vector2.Zero, 1.0F, screenBounds, new Rectangle(0, 0,13, 13), false);
            shieldSprite = new Sprite(shield, new Vector2(-100, -100), Vector2.Zero, 1, screenBounds, new Rectangle(0, 0, 71, 71), true);
            playerShots = new Bullets(bullets, Color.OrangeRed, screenBounds, new Rectangle(0, 0, 13, 7), 1, false);
            playerSprite.isPlayer = true;
            playerSprite._velocity = new Vector2(1, 1);
            for (int x = 1; x < spriteCount; x++)
                playerSprite.addSprite(new Rectangle(startSprite.X + (startSprite.Width * x), startSprite.Y, startSprite.Width, startSprite.Height));
            bulletSize *= 1.2F;
            changeShip();
        }
        /// <summary>
        /// Passes the same bounds on to the ship, cursor, shield and bullet pool, so every edge
        /// test uses one rectangle.
        /// </summary>
        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
            playerSprite.updateScreenBounds(screenBounds);
            mouseSprite.updateScreenBounds(screenBounds);
            shieldSprite.updateScreenBounds(screenBounds);
            playerShots.updateScreenBounds(screenBounds);
        }
        /// <summary>
        /// With maxColours 7, row 1 and col 2 map to index 9. Any exception, such as data being
        /// null or the index being past the array, is ignored and nothing is stored.
        /// </summary>
        public void setLocked(int row, int col, bool value)
        {
            try
            {
                data.locked[(maxColours * row) + col] = value;
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Any exception, including data being null, reports the ship as locked.
        /// </summary>
        public bool getLocked(int row,int col)
        {
            try
            {
                return data.locked[(maxColours * row) + col];
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// The nested loops leave ship as the last cell built, at column shipColour-1 and row
        /// shipType-1; e.g. type 2 and colour 3 with 32-pixel cells gives (X+64, Y+32). If either
        /// value is 0 the loops never run and ship keeps its previous value. Only type 2 colours 3
        /// and 7 get perks; other ships set initialAmmo to 100 but leave minShotTimer and
        /// playerSpeed as they are.
        /// </summary>
        public void changeShip()
        {
            playerSprite.clearSprites();
            for (int i = 0; i < shipType; i++)
                for (int j = 0; j < shipColour; j++)
                    ship = new Rectangle(startShip.X + (startShip.Width * j), startShip.Y + (startShip.Height * i), startShip.Width, startShip.Height);

            playerSprite.addSprite(ship);
            if (shipType == 2 && shipColour == 3)
                initialAmmo = 200;
            else if (shipType == 2 && shipColour == 7)
            {
                initialAmmo = 150;
                minShotTimer = 0.15F;
                playerSpeed = 300;
            }
            else
                initialAmmo = 100;
        }
        /// <summary>
        /// Progress is data.unlockShips at index shipColour-1. It is subtracted from unlunlockNum
        /// for type 1 and from twice that for type 2, with a floor of 0. If data or the entry is
        /// missing, the counts stay at 25 and 50.
        /// </summary>
        public string getUnlockString()
        {
            string s = "";
            int typeOneLeft = unlockNum;
            int typeTwoLeft = unlockNum * 2;
            try
            {
                // Example: unlockNum 25 with 10 collected leaves 15 and 40.
                typeOneLeft = ((unlockNum - data.unlockShips[(shipColour - 1)]) >= 0) ? (unlockNum - data.unlockShips[(shipColour - 1)]) : 0;
                typeTwoLeft = ((unlockNum * 2) - data.unlockShips[(shipColour - 1)]) >= 0 ? ((unlockNum * 2) - data.unlockShips[(shipColour - 1)]) : 0;
            }
            catch (Exception)
            {

            }
            switch (shipType)
            {
                case 1:
                    switch (shipColour)
                    {
                        case 2:
                            s = "COLLECT WAVEY BULLETS x" + typeOneLeft;
                            break;
                        case 3:
                            s = "COLLECT AMMO x" + typeOneLeft;
                            break;
                        case 4:
                            s = "COLLECT FAST BULLETS x" + typeOneLeft;
                            break;
                        case 5:
                            s = "COLLECT FAST SHOTS x" + typeOneLeft;
                            break;
                        case 6:
                            s = "COLLECT PIERCING BULLETS x" + typeOneLeft;
                            break;
                        case 7:
                            s = "COLLECT BULLET TRAIL x" + typeOneLeft;
                            break;
                    }
                    break;
                case 2:
                    // For type 2, colours 2 to 6 keep this prefix while cell (1,0) is locked;
                    // colours 1 and 7 overwrite s completely.
                    if (getLocked(1, 0))
                        s = "DEFEAT BOSS(LVL5) + ";
                    switch (shipColour)
                    {
                        case 1:
                            s = "DEFEAT BOSS(LVL5)";
                            break;
                        case 2:
                            s += "COLLECT WAVEY BULLETS x" + typeTwoLeft;
                            break;
                        case 3:
                            s += "COLLECT AMMO x" + typeTwoLeft;
                            break;
                        case 4:
                            s += "COLLECT FAST BULLETS x" + typeTwoLeft;
                            break;
                        case 5:
                            s += "COLLECT FAST SHOTS x" + typeTwoLeft;
                            break;
                        case 6:
                            s += "COLLECT PIERCING BULLETS x" + typeTwoLeft;
                            break;
                        case 7:
                            s = "UNLOCK ALL OTHER SHIPS" + " + " + "DEFEAT BOSS(LVL10)";
                            break;
                    }
                    break;
            }
            // In trial mode this text replaces any unlock requirement.
            if (Guide.IsTrialMode)
                s = "ONLY AVAILABLE IN FULL GAME";
            return s;
        }
        /// <summary>
        /// Returns the perk text for the current ship; any type other than 1 or 2, or any colour
        /// outside 1 to 7, gives an empty string.
        /// </summary>
        public string getPickupString()
        {
            string s = "";
            switch (shipType)
            {
                case 1:
                    switch (shipColour)
                    {
                        case 1:
                            s = "INITIAL SHIP - NO PERKS";
                            break;
                        case 2:
                            s = "WAVEY BULLETS LAST LONGER";
                            break;
                        case 3:
                            s = "AMMO GIVES TWICE AS MANY BULLETS";
                            break;
                        case 4:
                            s = "FAST BULLETS LAST LONGER";
                            break;
                        case 5:
                            s = "FAST SHOTS LAST LONGER";
                            break;
                        case 6:
                            s = "PIERCING BULLETS LAST LONGER";
                            break;
                        case 7:
                            s = "BULLET TRAIL LASTS LONGER";
                            break;
                    }
                    break;
                case 2:
                    switch (shipColour)
                    {
                        case 1:
                            s = "FOLLOW BULLETS LAST LONGER";
                            break;
                        case 2:
                            s += "WAVEY BULLETS IMPROVED + LAST LONGER";
                            break;
                        case 3:
                            s += "INITAL AMMO COUNT DOUBLED + AMMO GIVES TWICE AS MANY BULLETS";
                            break;
                        case 4:
                            s += "FAST BULLETS IMPROVED + LAST LONGER";
                            break;
                        case 5:
                            s += "FAST SHOTS IMPROVED + LAST LONGER";
                            break;
                        case 6:
                            s += "PIERCING SHOTS IMPROVED + LAST LONGER";
                            break;
                        case 7:
                            s = "ALL POWERUPS LAST LONGER + FASTER SHOTS + INCREASED MOVEMENT SPEED";
                            break;
                    }
                    break;
            }
            
            return s;
        }
        /// <summary>
        /// A new game from the menu resets lives to 3, score and level to 0, clears the bullets and
        /// sets ammo. In every case ammo is topped up to at least initialAmmo and the ship is
        /// re-centred. Each pickup flag is then cleared and passed to checkPickups, whose restore
        /// branch resets speeds, interval, shield and flags.
        /// </summary>
        public void resetPlayer(bool fromMainMenu)
        {
            if (fromMainMenu)
            {
                livesRemaining = 3;
                playerScore = 0;
                level = 0;
                playerShots.bullets.Clear();
                playerAmmo = initialAmmo;
            }
            if (playerAmmo < initialAmmo)
                playerAmmo = initialAmmo;
            playerSprite._position = new Vector2(screenBounds.Width / 2, screenBounds.Height / 2);
            playerSprite._velocity = new Vector2(1, 1);
            dead = false;
            for(int i=0;i<playerPickups.Count();i++)
            {
                playerPickups[i] = false;
                checkPickups(i);
            }
        }
        /// <summary>
        /// A real shot and an empty click both reset shotTimer, so an empty gun clicks at most once
        /// per minShotTimer. Each shot costs one round and passes the ship's position, facing and
        /// velocity, plus the current shotSpeed and bulletSize, to the bullet pool.
        /// </summary>
        private void shoot()
        {
            if (playerAmmo > 0)
            {
                if (shotTimer >= minShotTimer)
                {
                    playerAmmo -= 1;
                    playerShots.shoot(playerSprite._position, playerSprite.directionalVelocity, playerSprite._rotation, shotSpeed, bulletSize, playerSprite._velocity, true);
                    shotTimer = 0;
                }
            }
            else
            {
                if (shotTimer >= minShotTimer)
                {
                    Sound.playEmpty();
                    shotTimer = 0;
                }
            }
        }
        /// <summary>
        /// Because a true flag is cleared after its effect is applied, a later call with the same
        /// index runs the restore branch.
        /// </summary>
        public void checkPickups(int power)
        {
            Random rand = new Random();
            if (playerPickups[power] == true)
            {
                switch (power)
                {
                    case 0:
                        freeze = true;
                        // Ammo at 0 is raised to 1, because shoot fires only when playerAmmo is
                        // above zero.
                        if (playerAmmo == 0) playerAmmo = 1;
                        minShotTimer = 0.15F;
                        foreach (Sprite sprite in playerShots.bullets)
                        {
                            sprite._rotation = playerSprite._rotation;
                            // Bullets already in flight turn to the ship's current facing and
                            // speed up to shotSpeed + playerSpeed, e.g. 300 + 250 = 550 before
                            // scaling.
                            sprite._velocity = sprite.directionalVelocity * ((shotSpeed + playerSpeed) / StoreData.resolutionScale);
                        }
                        activePickup = "FOLLOW BULLETS";
                        break;
                    case 1:
                        freeze = true;
                        if (playerAmmo == 0) playerAmmo = 1;
                        if (shipType == 2 && shipColour == 2)
                            minShotTimer = 0.1F;
                        else
                            minShotTimer = 0.15F;
                        foreach (Sprite sprite in playerShots.bullets)
                        {
                            // A 0 to 999 roll divided by 10 and kept at 30 or below re-aims about
                            // 30% of bullets; rand.Next(-3, 3) returns -3 to 2.
                            sprite._rotation = (rand.Next(0, 1000) / 10.0F) <= 30.0F ? rand.Next(-3, 3) : sprite._rotation;
                            sprite._velocity = sprite.directionalVelocity * (shotSpeed);
                        }
                        activePickup = "WAVEY BULLETS";
                        break;
                    case 2:
                        playerAmmo += 1;
                        activePickup = "AMMO";
                        break;
                    case 3:
                        freeze = true;
                        if (playerAmmo == 0) playerAmmo = 1;
                        if (shipType == 2 && shipColour == 4)
                            minShotTimer = 0.15F;
                        shotSpeed = 800;
                        activePickup = "FAST BULLETS";
                        break;
                    case 4:
                        freeze = true;
                        if (playerAmmo == 0) playerAmmo = 1;
                        if (shipType == 2 && shipColour == 5)
                            minShotTimer = 0.05F;
                        else
                            minShotTimer = 0.1F;
                        activePickup = "FAST SHOTS";
                        break;
                    case 5:
                        freeze = true;
                        if(shipType == 2 && shipColour == 6)
                        minShotTimer = 0.3F;
                        else
                        minShotTimer = 0.6F;
                        shotSpeed = 500;
                        piercing = true;
                        activePickup = "PIERCING BULLETS";
                        break;
                    case 6:
                        freeze = true;
                        if (playerAmmo == 0) playerAmmo = 1;
                        if (shipType == 2 && shipColour == 2)
                            minShotTimer = 0.03F;
                        else
                            minShotTimer = 0.05F;
                        foreach (Sprite sprite in playerShots.bullets)
                        {
                            // The trail reverses every bullet already in flight.
                            sprite._velocity *= -1;
                        }
                        activePickup = "BULLET TRAIL";
                        break;
                    case 7:
                        playerSpeed = 400;
                        activePickup = "SPEED";
                        break;
                    case 8:
                        shieldActive = true;
                        activePickup = "SHIELD";
                        break;
                }
                playerPickups[power] = false;
            }
            else
            {
                // These three values are reset for every index, including ammo, speed and shield,
                // which never changed them.
                freeze = false;
                activePickup = null;
                if (shipType == 2 && shipColour == 7)
                    minShotTimer = 0.15F;
                else
                    minShotTimer = 0.2F;
                // The per-effect restore: shotSpeed goes back to 300 after fast or piercing
                // bullets, piercing is turned off, speed returns to the ship's base and the shield
                // is turned off.
                switch (power)
                {
                    case 0:
                        break;
                    case 1:
                        break;
                    case 2:
                        break;
                    case 3:
                        shotSpeed = 300;
                        break;
                    case 4:
                        break;
                    case 5:
                        piercing = false;
                        shotSpeed = 300;
                        break;
                    case 6:
                        break;
                    case 7:
                        if(shipType==2 && shipColour==7)
                        playerSpeed = 300;
                        else
                        playerSpeed = 250;
                        break;
                    case 8:
                        shieldActive = false;
                        break;
                }
            }
        }
        /// <summary>
        /// Returns spriteObj's new velocity, set from the ship's movement state and scaled by
        /// direction/divisor. While the ship is not accelerating and |velocity.X| &lt;= 25, the result
        /// is simply (notmoving, 0).
        /// </summary>
        public Vector2 getDirection(Sprite spriteObj, int moving, int notmoving)
        {
            // By default the result opposes the ship's motion and is divided by 150. E.g.
            // accelerating with velocity (300,0) and moving 2 gives (-2,0)*(300,0)/150 = (-4,0).
            Vector2 direction = -playerSprite._velocity;
            int divisor = 150;
            if (playerSprite.isAccelerating)
            {
                if (playerSprite._velocity.X > 0)
                {
                    spriteObj._velocity = new Vector2(-moving, 0);
                    direction = playerSprite._velocity;
                }
                else if (playerSprite._velocity.X < 0)
                    spriteObj._velocity = new Vector2(moving, 0);
            }
            else if (playerSprite._velocity.Y > 0 || playerSprite._velocity.Y < 0)
            {
                spriteObj._velocity = new Vector2(notmoving, 0);
                // Outside ±25 the default direction and divisor still apply: X velocity 60 with
                // notmoving 3 gives 3*-60/150 = -1.2.
                if (playerSprite._velocity.X <= 25 && playerSprite._velocity.X >= -25)
                {
                    direction = new Vector2(1, 1);
                    divisor = 1;
                }
            }
            else
            {
                spriteObj._velocity = new Vector2(notmoving, 0);
                if (playerSprite._velocity.X <= 25 && playerSprite._velocity.X >= -25)
                {
                    direction = new Vector2(1, 1);
                    divisor = 1;
                }
            }
            return spriteObj._velocity * direction / divisor;
        }
        /// <summary>
        /// Both schemes negate stick Y, because screen Y grows downward while stick Y grows upward.
        /// </summary>
        private void userInput(KeyboardState keyState, MouseState mouseState)
        {
            GamePadState gamepad = GamePad.GetState(controllerIndex, GamePadDeadZone.None);
            if (mouseControl)
            {
                // While the left stick moves the ship, the right stick fires but does not turn it,
                // so shots follow the direction of movement.
                if (gamepad.ThumbSticks.Left.Length() > 0.1F)
                {
                    if (gamepad.ThumbSticks.Left.Length() > 0.1F)
                    {
                        playerSprite.isAccelerating = true;
                        Vector2 velocityStick = new Vector2(gamepad.ThumbSticks.Left.X, -gamepad.ThumbSticks.Left.Y);
                        playerSprite._velocity = velocityStick * (playerSpeed / StoreData.resolutionScale);
                        playerSprite._rotation = -(float)Math.Atan2(gamepad.ThumbSticks.Left.Y, gamepad.ThumbSticks.Left.X);
                    }
                    if (gamepad.ThumbSticks.Right.Length() > 0.1F)
                    {
                        shoot();
                    }
                }
                else if (gamepad.ThumbSticks.Right != Vector2.Zero)
                {
                    if (gamepad.ThumbSticks.Left.Length() < 0.1F)
                    {
                        playerSprite.isAccelerating = false;
                        playerSprite._velocity -= friction * playerSprite._velocity;
                    }
                    if (gamepad.ThumbSticks.Right.Length() > 0.1F)
                    {
                        playerSprite._rotation = (float)Math.Atan2(-gamepad.ThumbSticks.Right.Y, gamepad.ThumbSticks.Right.X);
                        shoot();
                    }
                }
                else if (gamepad.ThumbSticks.Left.Length() < 0.1F)
                {
                    playerSprite.isAccelerating = false;
                    playerSprite._velocity -= friction * playerSprite._velocity;
                }
            }
            else
            {
                // In the second scheme the left stick above 0.5 only turns the ship. The left
                // trigger thrusts along the facing at full speed, releasing it lets the ship
                // coast, and the right trigger fires.
                if (gamepad.ThumbSticks.Left.Length() > 0.5F)
                {
                    playerSprite._rotation = -(float)Math.Atan2(gamepad.ThumbSticks.Left.Y, gamepad.ThumbSticks.Left.X);
                }
                if (gamepad.Triggers.Left > 0.1F)
                {
                    playerSprite.isAccelerating = true;
                    playerSprite._velocity = playerSprite.directionalVelocity * (playerSpeed / StoreData.resolutionScale);
                }
                else if (playerSprite._velocity != Vector2.Zero)
                {
                    playerSprite.isAccelerating = false;
                    playerSprite._velocity -= friction * playerSprite._velocity;
                }
                if (gamepad.Triggers.Right > 0.1F)
                {
                    shoot();
                }
            }
        }
        /// <summary>
        /// The ship's transformed rectangle is kept fully inside the screen, with screenBounds
        /// Width and Height used as the right and bottom coordinates. The cursor is clamped by half
        /// its size at the left and top but only a quarter at the right and bottom, so it can reach
        /// further toward those edges.
        /// </summary>
        private void screenBoundaries()
        {
            Vector2 pos = playerSprite._position;
            Vector2 mousePos = mouseSprite._position;
            if (pos.X <= screenBounds.X + (playerSprite._transformRectangle.Width / 2))
                pos.X = screenBounds.X + (playerSprite._transformRectangle.Width / 2);
            if (pos.X >= screenBounds.Width - (playerSprite._transformRectangle.Width / 2))
                pos.X = screenBounds.Width - (playerSprite._transformRectangle.Width / 2);
            if (pos.Y <= screenBounds.Y + (playerSprite._transformRectangle.Height / 2))
                pos.Y = screenBounds.Y + (playerSprite._transformRectangle.Height / 2);
            if (pos.Y >= screenBounds.Height - (playerSprite._transformRectangle.Height / 2))
                pos.Y = screenBounds.Height - (playerSprite._transformRectangle.Height / 2);

            if (mousePos.X <= screenBounds.X + (mouseSprite.rectangle.Width / 2))
                mousePos.X = screenBounds.X + (mouseSprite.rectangle.Width / 2);
            if (mousePos.X >= screenBounds.Width - (mouseSprite.rectangle.Width / 4))
                mousePos.X = screenBounds.Width - (mouseSprite.rectangle.Width / 4);
            if (mousePos.Y <= screenBounds.Y + (mouseSprite.rectangle.Height / 2))
                mousePos.Y = screenBounds.Y + (mouseSprite.rectangle.Height / 2);
            if (mousePos.Y >= screenBounds.Height - (mouseSprite.rectangle.Height / 4))
                mousePos.Y = screenBounds.Height - (mouseSprite.rectangle.Height / 4);

            playerSprite._position = pos;
            mouseSprite._position = mousePos;
        }
        public void Update(GameTime gameTime)
        {
            MouseState mouseState = Mouse.GetState();
            // The bullets and cursor update even while dead, so shots already fired keep moving.
            playerShots.Update(gameTime, Vector2.Zero);
            mouseSprite.Update(gameTime);
            if (!dead)
            {
                userInput(Keyboard.GetState(), mouseState);
                shotTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The shield follows the ship only while it is active; otherwise it stays where it
                // was last placed.
                if (shieldActive)
                shieldSprite._position = playerSprite._position;
                shieldSprite.Update(gameTime);
                playerSprite.Update(gameTime);
                vibrationTimer = 0;
            }
            else
            {
                // The controller vibrates at full strength for the first 0.3 seconds after death
                // and then stops.
                vibrationTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;
                if (vibrationTimer >= 0.3)
                    GamePad.SetVibration(controllerIndex, 0, 0);
                else
                    GamePad.SetVibration(controllerIndex, 1,1);
                
            }
            // Clamping runs after Sprite.Update has moved the ship, so any overshoot is corrected
            // within the same call.
            screenBoundaries();
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            // Bullets are drawn even while dead, matching Update, which keeps moving them.
            playerShots.Draw(spriteBatch);
            if (!dead)
            {
                playerSprite.Draw(spriteBatch);
                if(shieldActive)
                shieldSprite.Draw(spriteBatch);
            }
        }
    }
}
