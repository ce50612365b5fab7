// Stand-in for Xamarin.Essentials, whose served netstandard build throws off a device: the phone's
// secure storage. Values are kept in the file "securestorage.txt" of Folder, which the host sets
// to the phone's data folder; while Folder is unset they are kept in memory. Nothing is encrypted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        private const string FileName = "securestorage.txt";

        private static readonly object Gate = new object();

        private static readonly Dictionary<string, string> Memory = new Dictionary<string, string>();

        /// <summary>The folder of the storage file; null keeps the values in memory.</summary>
        public static string Folder { get; set; }

        /// <summary>Answers the value kept under key, or null when there is none.</summary>
        public static Task<string> GetAsync(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (Gate)
            {
                return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
            lock (Gate)
            {
                var values = Load();
                values[key] = value;
                Save(values);
            }
            return Task.CompletedTask;
        }

        /// <summary>Answers whether a value was kept under key.</summary>
        public static bool Remove(string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }
            lock (Gate)
            {
                var values = Load();
                var removed = values.Remove(key);
                if (removed)
                {
                    Save(values);
                }
                return removed;
            }
        }

        // One line per value: the key and the value, each in base64, separated by a space.
        private static Dictionary<string, string> Load()
        {
            if (string.IsNullOrEmpty(Folder))
            {
                return new Dictionary<string, string>(Memory);
            }
            var values = new Dictionary<string, string>();
            var path = Path.Combine(Folder, FileName);
            if (!File.Exists(path))
            {
                return values;
            }
            foreach (var line in File.ReadAllLines(path))
            {
                var parts = line.Split(' ');
                if (parts.Length == 2)
                {
                    values[Decode(parts[0])] = Decode(parts[1]);
                }
            }
            return values;
        }

        private static void Save(Dictionary<string, string> values)
        {
            if (string.IsNullOrEmpty(Folder))
            {
                Memory.Clear();
                foreach (var pair in values)
                {
                    Memory[pair.Key] = pair.Value;
                }
                return;
            }
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(Path.Combine(Folder, FileName), values.Select(pair => Encode(pair.Key) + " " + Encode(pair.Value)));
        }

        private static string Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        private static string Decode(string text)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(text));
        }
    }
}
