// Stand-in for Firebase Remote Config (Platform/Firebase/Parameters.cs). No server is reached, so
// a fetch activates no values and the game's own defaults apply; only a test's own call to
// SetValueForTest gives a key a server value.
using System.Collections.Generic;

namespace Firebase.RemoteConfig
{
    public static class FirebaseRemoteConfig
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Fetches and activates the server values; true once the config is ready to read.
        /// </summary>
        public static bool FetchAndActivate()
        {
            return true;
        }

        public static bool TryGetValue(string key, out string value)
        {
            return values.TryGetValue(key, out value);
        }

        /// <summary>
        /// Test-only: gives key a server value; null removes it.
        /// </summary>
        public static void SetValueForTest(string key, string value)
        {
            if (value == null) values.Remove(key);
            else values[key] = value;
        }
    }
}
