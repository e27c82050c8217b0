// Stand-in for Firebase Analytics (Firebase.Analytics): Platform/Tracker.cs sets user properties
// and logs events. Each event is printed with its parameters; a user property is printed when its
// value changes.
using System;
using System.Collections.Generic;

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string name;
        private readonly string value;

        public Parameter(string name, string value)
        {
            this.name = name;
            this.value = value;
        }

        public override string ToString()
        {
            return name + "=" + value;
        }
    }

    public static class FirebaseAnalytics
    {
        private static readonly Dictionary<string, string> userProperties = new Dictionary<string, string>();

        public static void SetUserProperty(string name, string value)
        {
            if (userProperties.TryGetValue(name, out string old) && old == value) return;
            userProperties[name] = value;
            Console.WriteLine("[analytics] firebase user property " + name + "=" + value);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Console.WriteLine("[analytics] firebase event " + name + " {" + string.Join(", ", (object[]) parameters) + "}");
        }
    }
}
