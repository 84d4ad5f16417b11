/*
 * Loads the game's sound effects and songs once through a ContentManager into static arrays, then
 * plays them on request and maps two 0–10 volume steps onto the XNA effect and music volumes.
 * loadSounds must run before any play method, since each array slot stays null until then. The
 * volume fields are shared state: the change methods step and clamp them, then changeVolume pushes
 * them to SoundEffect and MediaPlayer.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace GSS
{
    static class Sound
    {
        /// <summary>
        /// Array lengths set how many numbered assets loadSounds requests, so each size must match
        /// the files in content.
        /// </summary>
        static SoundEffect[] explosions=new SoundEffect[11];
        static SoundEffect[] shots=new SoundEffect[2];
        static SoundEffect[] pickups=new SoundEffect[9];
        static SoundEffect empty, levelup, unlockship;
        static SoundEffect[] slowmotion = new SoundEffect[2];
        static Song[] backingTrack = new Song[4];
        static Random rand = new Random();
        
        /// <summary>
        /// Both steps start at 0; if they are set directly, changeVolume must be called before the
        /// new values take effect.
        /// </summary>
        public static int musicVolume, effectsVolume;

        /* LOADING */
        #region Loading
        public static void loadSounds(ContentManager content)
        {
            // Asset names count from 1 while indices count from 0, so slot 0 loads Explosion1 and
            // slot 10 loads Explosion11.
            for (int i = 0; i <= explosions.Count()-1; i++)
                explosions[i] = content.Load<SoundEffect>("Sounds\\Explosions\\Explosion" + (i+1).ToString());

            for (int i = 0; i <= shots.Count() - 1; i++)
                shots[i] = content.Load<SoundEffect>("Sounds\\Shots\\Shot" + (i+1).ToString());

            for (int i = 0; i <= pickups.Count() - 1; i++)
                pickups[i] = content.Load<SoundEffect>("Sounds\\Pickups\\Powerup" + (i+1).ToString());

            for (int i = 0; i <= backingTrack.Count() - 1; i++)
                backingTrack[i] = content.Load<Song>("Sounds\\Tracks\\backingtrack" + (i+1).ToString());

            empty = content.Load<SoundEffect>("Sounds\\Shots\\empty");
            levelup = content.Load<SoundEffect>("Sounds\\Misc\\levelup");
            unlockship = content.Load<SoundEffect>("Sounds\\Misc\\unlockship");
            slowmotion[0] = content.Load<SoundEffect>("Sounds\\Misc\\slowmotion1");
            slowmotion[1] = content.Load<SoundEffect>("Sounds\\Misc\\slowmotion2");

            // Makes every song started through MediaPlayer loop until stopped.
            MediaPlayer.IsRepeating = true;
        }
        #endregion

        #region Options
        public static void changeEffectsVolume(bool increase)
        {
            // Keeps the step within 0–10; a request beyond either end leaves it unchanged but
            // still reapplies the volume.
            if (increase && effectsVolume < 10) effectsVolume++;
            else if (!increase && effectsVolume > 0) effectsVolume--;

            changeVolume();
            // Plays a sample effect so the player hears the new level.
            playPickup(0);
        }

        public static void changeMusicVolume(bool increase)
        {
            if (increase && musicVolume < 10) musicVolume++;
            else if (!increase && musicVolume > 0) musicVolume--;
            
            changeVolume();
        }

        public static void changeVolume()
        {
            // Converts a step to the 0–1 range, so 7 becomes 0.7f.
            SoundEffect.MasterVolume = (effectsVolume / 10f);
            MediaPlayer.Volume = (musicVolume / 10f);
        }

        public static float getEffectsVolume()
        {
            // Returns the raw 0–10 step, not the scaled volume.
            return effectsVolume;
        }

        public static float getMusicVolume()
        {
            return musicVolume;
        }
        #endregion

        #region Music
        public static void playBackingTrack()
        {
            // The upper bound is exclusive, so with four tracks this picks 1, 2 or 3 and never the
            // intro track at index 0.
            int i = rand.Next(1, backingTrack.Count());
            MediaPlayer.Play(backingTrack[i]);
        }

        public static void playIntroTrack()
        {
            MediaPlayer.Play(backingTrack[0]);
        }

        public static void stopTrack()
        {
            MediaPlayer.Stop();
        }

        public static void pauseTrack(bool mute)
        {
            // Mutes or unmutes only; the song keeps playing underneath.
            MediaPlayer.IsMuted = mute;
        }
        #endregion

        #region Effects
        public static void playExplosion()
        {
            // Next(0, 11) covers all eleven explosions with equal chance.
            explosions[rand.Next(0, explosions.Count())].Play();
        }

        public static void playShot(bool isPlayer)
        {

            // Index 1 is the player's shot and index 0 is every other shot.
            if (isPlayer) shots[1].Play();
            else shots[0].Play();
        }

        public static void playEmpty()
        {
            empty.Play();
        }

        public static void playLevelUp()
        {
            levelup.Play();
        }

        public static void playUnlockShip()
        {
            unlockship.Play();
        }

        public static void playEnterSlowMotion()
        {
            slowmotion[0].Play();
        }

        public static void playExitSlowMotion()
        {
            slowmotion[1].Play();
        }

        public static void playPickup(int i)
        {
            // i must be 0–8.
            pickups[i].Play();
        }

        #endregion
    }
}
