// Stand-in for the device's native share sheet (the capture screen shares through it). It prints
// what would be shared and reports success, or failure when the file to share does not exist.
using System;
using System.IO;

public static class NativeShare
{
    public static void Share(string text, string filePath, Action<bool> callback)
    {
        bool shared = filePath == null || File.Exists(filePath);
        Console.WriteLine("[share] " + text + (filePath == null ? "" : " + " + filePath) + (shared ? "" : " (file missing, not shared)"));
        callback(shared);
    }
}
