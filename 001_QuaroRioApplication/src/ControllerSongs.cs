using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Core;
using QuaroRio.Platform;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace QuaroRio.Application
{
    [System.Serializable, Beebyte.Obfuscator.Skip]
    public class SongInfo
    {
        public int ID;
        public string Name;
        public string Path;
        public int BMP;
        public float Starttime;
        public int Duration;
        public int Value;
        public string UnlockType;
    }

    [System.Serializable, Beebyte.Obfuscator.Skip]
    public class SongList
    {
        public SongInfo[] data;
    }

    /// <summary>
    /// bpm defaults to 100 and duration to 97 when the data leaves them out.
    /// </summary>
    [System.Serializable, Beebyte.Obfuscator.Skip]
    public class SongData
    {
        public int id;
        public string title;
        public float bpm = 100f;
        public string url;
        public string filename;
        public float start;
        public float duration = 97;
        public string unlockType; // video - game ...
    }
}
