// Stand-in for Xamarin.Essentials: the served 1.8.1 is a reference assembly that throws off a device.
// Only the members the app calls. The host (the phone stand-in) sets FileSystem.AppDataDirectory
// and Email.Composer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public class FeatureNotSupportedException : NotSupportedException
    {
        public FeatureNotSupportedException(string message) : base(message)
        {
        }
    }

    public static class FileSystem
    {
        public static string AppDataDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "quarovik");
    }

    public static class SecureStorage
    {
        static readonly object gate = new object();

        static string StoreFile => Path.Combine(FileSystem.AppDataDirectory, "securestorage.json");

        static Dictionary<string, string> Read()
        {
            return File.Exists(StoreFile)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(StoreFile))
                : new Dictionary<string, string>();
        }

        public static Task<string> GetAsync(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            lock (gate)
            {
                Read().TryGetValue(key, out var value);
                return Task.FromResult(value);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (string.IsNullOrWhiteSpace(key))
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (gate)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                // Values are written as plain JSON under AppDataDirectory, unlike
                // Xamarin.Essentials, which keeps them encrypted in the platform's key store.
                File.WriteAllText(StoreFile, JsonConvert.SerializeObject(values));
            }
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        public static void Track()
        {
            CurrentVersion = (Assembly.GetEntryAssembly() ?? typeof(VersionTracking).Assembly).GetName().Version.ToString(3);
        }

        public static string CurrentVersion { get; private set; }
    }

    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
    }

    public static class Email
    {
        public static Action<EmailMessage> Composer { get; set; }

        public static Task ComposeAsync(EmailMessage message)
        {
            if (Composer == null)
                throw new FeatureNotSupportedException("Email is not supported on this device");
            Composer(message);
            return Task.CompletedTask;
        }
    }
}
