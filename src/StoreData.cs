namespace GSS
{
    using System;
    using System.IO;
    using System.Xml.Serialization;
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Storable data for scores, unlocks, etc
    /// </summary>
    public class StoreData
    {
        /// <summary>
        /// The score.
        /// </summary>
        public int score;

        /// <summary>
        /// The level.
        /// </summary>
        public int level;

        /// <summary>
        /// Whether mouse control is used.
        /// </summary>
        public bool mouseControl;

        /// <summary>
        /// The colour of the ship.
        /// </summary>
        public int shipColour;

        /// <summary>
        /// The type of the ship.
        /// </summary>
        public int shipType;

        /// <summary>
        /// The resolution scale.
        /// </summary>
        public static float resolutionScale = 1f;

        /// <summary>
        /// The name of the file.
        /// </summary>
        public static String fileName = "GSS_Data.lst";

        /// <summary>
        /// The unlocks.
        /// </summary>
        public bool[] locked = new bool[14];

        /// <summary>
        /// The unlock ships.
        /// </summary>
        public int[] unlockShips = new int[7];

        /// <summary>
        /// Whether this is the first play.
        /// </summary>
        public bool firstPlay;

        /// <summary>
        /// The container name.
        /// </summary>
        public static String containerName = "GSS_Save";
        
        /// <summary>
        /// Whether slow motion is active.
        /// </summary>
        public static bool slowMotion = false;

        /// <summary>
        /// The slow factor.
        /// </summary>
        public static float slowFactor = 1f;

        /// <summary>
        /// The safe area size.
        /// </summary>
        public float titleSafeArea;

        /// <summary>
        /// Whether the title safe area has been set.
        /// </summary>
        public bool titleSafeSet;

        /// <summary>
        /// The music volume.
        /// </summary>
        public int musicVolume;

        /// <summary>
        /// The effects volume.
        /// </summary>
        public int effectsVolume;

        /// <summary>
        /// Initializes a new instance of the <see cref="StoreData"/> class.
        /// </summary>
        public StoreData()
        {
            this.score = 0;
            this.level = 1;
            this.mouseControl = true;
            this.musicVolume = 9;
            this.effectsVolume = 6;
            this.shipColour = 1;
            this.shipType = 1;

            //lock/unlock things
            for (int i = 1; i < locked.Length; i++)
                locked[i] = true;

            // Only the first unlock starts open; every other entry begins locked.
            locked[0] = false;

            for (int i = 0; i < unlockShips.Length; i++)
                unlockShips[i] = 0;

            this.firstPlay = true;
            this.titleSafeArea = 0;
            this.titleSafeSet = false;
        }

        /// <summary>
        /// Loads from the save device
        /// </summary>
        /// <param name="saveDevice">The save device.</param>
        /// <returns>Storable data</returns>
        public static StoreData LoadData(EasyStorage.IAsyncSaveDevice saveDevice)
        {
            // Defaults are kept whenever loading fails or no save exists, since every exception
            // below is swallowed.
            StoreData data = new StoreData();
            
            try
            {
                // The delegate replaces data only if the stream deserialises; a partial or
                // malformed file leaves the defaults in place.
                saveDevice.Load(StoreData.containerName, StoreData.fileName, delegate(Stream stream)
                {
                    // XmlSerializer writes only public instance fields, so the static settings
                    // such as slowFactor, resolutionScale and the file names are never saved or
                    // restored.
                    XmlSerializer serializer = new XmlSerializer(typeof(StoreData));
                    data = (StoreData)serializer.Deserialize(stream);
                });
            }
            catch (Exception)
            {
            }
            return data;
        }

        /// <summary>
        /// Saves data to save device.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="saveDevice">The save device.</param>
        public static void SaveData(StoreData data, EasyStorage.IAsyncSaveDevice saveDevice)
        {
            try
            {
                // SaveAsync returns before writing, so the catch only covers errors raised when
                // starting the save, not those inside the delegate.
                saveDevice.SaveAsync(StoreData.containerName, StoreData.fileName, delegate(Stream stream)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(StoreData));
                    serializer.Serialize(stream, data);
                });
            }
            catch (Exception)
            {
            }
        }
    }
}
