// Stand-in for the Firebase services: analytics events are printed; remote config keeps defaults and
// fetches the server's values from the JSON file named by the FIREBASE_REMOTE_CONFIG setting; push
// messages reach MessageReceived through Deliver, which the player calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Firebase.Analytics
{
    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Console.WriteLine("[analytics] " + name);
        }
    }
}

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value ?? string.Empty;
        }

        public string StringValue { get; private set; }

        public bool BooleanValue
        {
            get { return new[] { "1", "true", "t", "yes", "y", "on" }.Contains(StringValue.ToLowerInvariant()); }
        }
    }

    public static class FirebaseRemoteConfig
    {
        private static Dictionary<string, string> Defaults = new Dictionary<string, string>();
        private static Dictionary<string, string> Fetched = new Dictionary<string, string>();
        private static Dictionary<string, string> Active = new Dictionary<string, string>();

        /// <summary>
        /// Replaces the whole set of defaults.
        /// </summary>
        public static void SetDefaults(IDictionary<string, object> defaults)
        {
            Defaults = defaults.ToDictionary(d => d.Key, d => Convert.ToString(d.Value, System.Globalization.CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The activated server value, else the default, else empty.
        /// </summary>
        public static ConfigValue GetValue(string key)
        {
            string value;
            return new ConfigValue(Active.TryGetValue(key, out value) || Defaults.TryGetValue(key, out value) ? value : null);
        }

        /// <summary>
        /// Reads the server's values (a JSON object of key and value) from the file that the
        /// FIREBASE_REMOTE_CONFIG setting names; with no setting the server has none.
        /// </summary>
        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            string file = Environment.GetEnvironmentVariable("FIREBASE_REMOTE_CONFIG");
            Fetched = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(file))
            {
                foreach (JsonProperty value in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
                {
                    Fetched[value.Name] = value.Value.ValueKind == JsonValueKind.String ? value.Value.GetString() : value.Value.GetRawText();
                }
            }
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            Active = Fetched;
            return Fetched.Count > 0;
        }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// A push message with this data arrives.
        /// </summary>
        public static void Deliver(IDictionary<string, string> data)
        {
            if (MessageReceived != null)
            {
                MessageReceived(null, new MessageReceivedEventArgs { Message = new FirebaseMessage { Data = data } });
            }
        }
    }
}
