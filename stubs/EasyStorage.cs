// Stand-in for the EasyStorage save-device library (not served by NuGet) and the
// Microsoft.Xna.Framework.Storage namespace the game imports. A save device is a real folder on
// disk: EASYSTORAGE_FOLDER when set (tests use it), else the user's local application data.
// PromptForDevice selects that folder and DeviceSelected is raised on a later Update, as a device
// chosen in a prompt would be. Files are really read and written, so saves survive a restart.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public enum Language
    {
        English
    }
}

namespace EasyStorage
{
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Storage;

    public enum SaveDeviceEventResponse
    {
        Prompt
    }

    public class SaveDeviceEventArgs : EventArgs
    {
        public SaveDeviceEventResponse Response { get; set; }
    }

    public static class EasyStorageSettings
    {
        static Language[] supportedLanguages = { Language.English };

        public static void SetSupportedLanguages(params Language[] languages)
        {
            supportedLanguages = languages;
        }
    }

    public interface IAsyncSaveDevice
    {
        bool IsReady { get; }
        bool FileExists(string containerName, string fileName);
        void Load(string containerName, string fileName, Action<Stream> loadAction);
        void SaveAsync(string containerName, string fileName, Action<Stream> saveAction);
    }

    public class SharedSaveDevice : IGameComponent, IUpdateable, IAsyncSaveDevice
    {
        string folder;
        bool prompted;

        public event EventHandler<SaveDeviceEventArgs> DeviceSelectorCanceled;
        public event EventHandler<SaveDeviceEventArgs> DeviceDisconnected;
        public event EventHandler DeviceReselectPromptClosed;
        public event EventHandler DeviceSelected;
        public event EventHandler<EventArgs> EnabledChanged;
        public event EventHandler<EventArgs> UpdateOrderChanged;

        public bool IsReady
        {
            get { return folder != null && Directory.Exists(folder); }
        }

        public bool Enabled
        {
            get { return true; }
        }

        public int UpdateOrder
        {
            get { return 0; }
        }

        public void Initialize()
        {
        }

        public void PromptForDevice()
        {
            prompted = true;
        }

        public void Update(GameTime gameTime)
        {
            if (!prompted)
                return;

            prompted = false;
            string root = Environment.GetEnvironmentVariable("EASYSTORAGE_FOLDER");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "EasyStorage", AppDomain.CurrentDomain.FriendlyName);
            Directory.CreateDirectory(root);
            folder = root;

            if (DeviceSelected != null)
                DeviceSelected(this, EventArgs.Empty);
        }

        string pathOf(string containerName, string fileName)
        {
            return Path.Combine(folder, containerName, fileName);
        }

        public bool FileExists(string containerName, string fileName)
        {
            return File.Exists(pathOf(containerName, fileName));
        }

        public void Load(string containerName, string fileName, Action<Stream> loadAction)
        {
            using (FileStream stream = File.OpenRead(pathOf(containerName, fileName)))
                loadAction(stream);
        }

        // Written before returning: a save made just before the program ends is not lost.
        public void SaveAsync(string containerName, string fileName, Action<Stream> saveAction)
        {
            Directory.CreateDirectory(Path.Combine(folder, containerName));
            using (FileStream stream = File.Create(pathOf(containerName, fileName)))
                saveAction(stream);
        }
    }
}
