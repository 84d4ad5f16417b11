using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;
using System.Linq;

namespace GSS
{
    /// <summary>
    /// Holds one pickup sprite per type that floats in the field and one that follows the player,
    /// with timers shared by all types.
    /// </summary>
    class Pickups
    {
        // This handles every single pickup, of the 7 each.
        // allPickups[0] is always in the air, while playerPickups is the pickup the player has collected.
        public Sprite[] allPickups;
        public Sprite[] playerPickups;

        public bool[] spawned; // When a pickup is spawned
        public bool[] collected; // When a pickup is collected
        
        PointsHandler points;
        Rectangle screenBounds;
        Player player;
        Random rand = new Random();

        public float aliveTimer; // How long pickup is alive
        public float activeTimer; // How long pickup is active
        public float aliveFor = 7.0f; // How long all pickups are alive for
        public float activeFor = 5.0f; // How long all pickups are active for
        public float multiplier = 0.9f; // The multiplier of how long each pickup is alive and active for

        int storedAmmo; // The players ammo, given back while freeze is active
        int pointMultiplier = -1; // Required for chaining pickups
        /// <summary>
        /// Compared against rand.Next(0, 1000) / 10, giving 0.0 to 99.9; 0.5 passes for draws 0 to
        /// 5, about 0.6% per call.
        /// </summary>
        float spawnChance = 0.5f; // Spawn chance rate [0, 100]
        int maxSpriteWidth = 0;
        int maxSpriteHeight = 0;
        public int[] unlockShips = new int[7];   // Amount of pickups received for unlocking ships

        public Pickups(Texture2D[] sprite, Rectangle[] startSprite, Rectangle screenBounds, Player player, int spriteCount, int maxPickups, PointsHandler points, Texture2D[] playerPickupSprite)
        {
            this.screenBounds = screenBounds;
            this.player = player;
            this.points = points;
            allPickups = new Sprite[maxPickups];
            playerPickups = new Sprite[maxPickups];
            collected = new bool[maxPickups];
            spawned = new bool[maxPickups];

            for (int i = 0; i < allPickups.Count(); i++)
            {
                // The margin is twice the largest frame, compared and stored doubled.
                if (sprite[i].Width / 8 * 2 > maxSpriteWidth)
                    maxSpriteWidth = sprite[i].Width / 8 * 2;
                if (sprite[i].Height * 2 > maxSpriteHeight)
                    maxSpriteHeight = sprite[i].Height * 2;

                playerPickups[i] = new Sprite(playerPickupSprite[i], Vector2.Zero, Vector2.Zero, 0.8f, screenBounds, startSprite[i], false);
                allPickups[i] = new Sprite(sprite[i], Vector2.Zero, Vector2.Zero, 0.8f, screenBounds, startSprite[i], false);

                for (int x = 1; x < spriteCount; x++)
                {
                    allPickups[i].addSprite(new Rectangle(startSprite[i].X + startSprite[i].Width * x, startSprite[i].Y, startSprite[i].Width, startSprite[i].Height));
                    playerPickups[i].addSprite(new Rectangle(startSprite[i].X + startSprite[i].Width * x, startSprite[i].Y, startSprite[i].Width, startSprite[i].Height));
                }
            }
        }

        public void updateScreenBounds(Rectangle screenBounds)
        {
            this.screenBounds = screenBounds;
            foreach (Sprite sprite in allPickups) sprite.updateScreenBounds(screenBounds);
        }

        // This is a reset method when you die.
        public void resetPickups()
        {
            for (int i = 0; i < allPickups.Count(); i++)
            {
                spawned[i] = false;
                collected[i] = false;
            }

            multiplier = 0.9f;
            pointMultiplier = -1; // Always -1, because the first pickup you get x0
            aliveTimer = 0;
            activeTimer = 0;
        }

        // This spawns the pickup with a specified index. Which will check which one is colleced.
        public void spawnPickup(int index)
        {
            // Only one pickup may be out at a time; any spawned pickup blocks every new one,
            // including one already collected and active.
            for (int i = 0; i < allPickups.Count(); i++)
            {
                if (spawned[i]) { return; }
            }

            if (spawned[index] == false)
            {
                // Called each frame, so the chance applies per frame; pickups never spawn while
                // the shield is active.
                if (rand.Next(0, 1000) / 10.0f <= spawnChance && !player.shieldActive) 
                {
                    spawned[index] = true;
                    // Keeps the pickup at least the doubled sprite size from each edge, using
                    // Width and Height as the far bounds.
                    allPickups[index]._position = new Vector2(rand.Next(screenBounds.X + maxSpriteWidth, screenBounds.Width - maxSpriteWidth),
                                                              rand.Next(screenBounds.Y + maxSpriteHeight, screenBounds.Height - maxSpriteHeight));
                    // The ammo snapshot lets freeze refund shots taken while it is active.
                    storedAmmo = player.playerAmmo; // Store players ammo.
                }
            }           
        }

        // This gives a specific pickup. Index is the pickup. This is when a ship gives a pickup instead of it randomly spawning.
        public void givePickup(int index)
        {
            spawned[index] = true;
            allPickups[index]._position = player.playerSprite._position; // Position is given.
            storedAmmo = player.playerAmmo; // Store players ammo.
        }

        // each pickup lasts for a certain amount of time when collected, but certain ships may increase it.
        private void checkActiveFor(int index)
        {
            switch (index)
            {
                case 0: // Freeze
                    if (player.shipType == 2 && player.shipColour == 1)
                        activeFor = 7.0f;
                    else
                        activeFor = 5.0f;
                    break;
                case 1: // Shield
                    if (player.shipColour == 2)
                        activeFor = 7.0f;
                    else
                        activeFor = 5.0f;
                    break;
                case 2: // Shotgun
                    if (player.shipColour == 3)
                        activeFor = 2.0f;
                    else
                        activeFor = 1.0f;
                    break;
                case 3: // SMotion
                    if (player.shipColour == 4)
                        activeFor = 7.0f;
                    else
                        activeFor = 5.0f;
                    break;
                case 4: // Invincible
                    if (player.shipColour == 5)
                        activeFor = 7.0f;
                    else
                        activeFor = 5.0f;
                    break;
                case 5: // Attraction
                    if (player.shipColour == 6)
                        activeFor = 7.0f;
                    else
                        activeFor = 5.0f;
                    break;
                case 6: // Helper
                    if (player.shipColour == 7)
                        activeFor = 7.0f;
                    else
                        activeFor = 5.0f;
                    break;
                default: // Default.
                    activeFor = 5.0f;
                    break;
            }
            // Ship type 2 with colour 7 overrides every case: 7 seconds, or 2 for the shotgun.
            if (player.shipType == 2 && player.shipColour == 7 && index != 2)
                activeFor = 7.0f;
            else if (player.shipType == 2 && player.shipColour == 7 && index == 2)
                activeFor = 2.0f;
        }

        public void Update(GameTime gameTime)
        {
            /* 
             * Spawn pickup. [Check if the player ammo is lower than 20]
             * If true: Only shotgun pickups will spawn
             * If false: Any pickup will spawn
            */ 
            if (player.playerAmmo > 20) spawnPickup(rand.Next(0, allPickups.Count()));
            else spawnPickup(2);
            
            for (int i = 0; i < allPickups.Count(); i++)
            {
                // The following copy tracks the player every frame, spawned or not.
                playerPickups[i]._position = player.playerSprite._position;
                playerPickups[i].Update(gameTime);
                allPickups[i].Update(gameTime);

                // If the pickup is spawned.
                if (spawned[i])
                {
                    // aliveTimer and activeTimer are shared by all pickups, which relies on only
                    // one being spawned at a time.
                    aliveTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                    // Collected, meaning player picks pickup up
                    if (collected[i])
                    {
                        // this is for freeze.
                        if (player.freeze && player.playerAmmo < storedAmmo)
                            player.playerAmmo = storedAmmo; // Give players ammo back.
                        else
                        {
                            checkActiveFor(i);
                            storedAmmo = player.playerAmmo; // Store players ammo.
                        }
                        
                        activeTimer += (float)gameTime.ElapsedGameTime.TotalSeconds;

                        // A pickup counts as newly collected only while activeTimer is under 0.02
                        // s; the sound plays for under 0.1 s.
                        float chainMax = 0.02f;
                        // This is to limit it from sound getting too crazy when you get multiple pickups.
                        if (activeTimer < chainMax * 5.0f)
                            Sound.playPickup(i);

                        player.playerPickups[i] = true;
                        player.checkPickups(i);
                        aliveTimer = 0;

                        // This if statement is for chaining the pickups.
                        // Therefore, assign points based on the multiplier, as well as bonusing the player with score.
                        if (activeTimer < chainMax)
                        {
                            // Starts at -1 so the first pickup gives x0 and no bonus; the third in
                            // a chain gives +10.
                            pointMultiplier++;
                            if (pointMultiplier > 0)
                            {
                                points.newPoints(allPickups[i]._position, "PICKUP CHAIN x" + pointMultiplier + " +" + 5 * pointMultiplier, 1.5f);
                                player.playerScore += 5 * pointMultiplier;
                            }

                            if (!Guide.IsTrialMode)
                            {
                                // This unlocks ships once enough pickups of a kind are collected.
                                if (i < 7 && i > 0)
                                {
                                    unlockShips[i]++;

                                    // Reaching unlockNum frees row 0's ship; reaching twice that
                                    // frees row 1's, only when row 1 slot 0 is unlocked and never
                                    // for index 6.
                                    if (unlockShips[i] >= player.unlockNum)
                                    {
                                        if (player.getLocked(0, i))
                                        {
                                            player.setLocked(0, i, false);
                                            points.newPoints(player.playerSprite._position, "NEW SHIP UNLOCKED", 2);
                                            Sound.playUnlockShip();
                                        }
                                        else
                                        {
                                            if (unlockShips[i] >= player.unlockNum * 2)
                                            {
                                                if (!player.getLocked(1, 0))
                                                {
                                                    if (player.getLocked(1, i))
                                                    {
                                                        if (i != 6)
                                                        {
                                                            player.setLocked(1, i, false);

                                                            points.newPoints(player.playerSprite._position, "NEW SHIP UNLOCKED", 2);
                                                            Sound.playUnlockShip();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // If pickup is out of time
                        if (activeTimer > activeFor * multiplier)
                        {
                            activeTimer = 0;
                            player.playerPickups[i] = false;
                            player.checkPickups(i);
                            collected[i] = false;
                            spawned[i] = false;
                        }
                    }
                    // If pickup is not collected, then destroy it after a certain time.
                    else
                    {
                        if (aliveTimer > aliveFor * multiplier)
                        {
                            spawned[i] = false;
                            aliveTimer = 0;
                        }
                    }
                }

                // Gets the direction of the player, which makes the pickup accelerate while heading to the players location.
                allPickups[i]._velocity = player.getDirection(allPickups[i], 20, 0);
            }
        }

        public void Draw(SpriteBatch spriteBatch)
        {
            for (int i = 0; i < allPickups.Count(); i++)
            {
                // Only draw the pickup if it is spawned and not collected.
                if (!collected[i] && spawned[i])
                    allPickups[i].Draw(spriteBatch);
            }
        }
    }
}
