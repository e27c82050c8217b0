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

    /// <summary>
    /// Holds the song list and plays the current song during a run, from the download cache when
    /// the song was downloaded, else straight from its address.
    /// </summary>
    public class ControllerSongs : Entity
    {
        [Header("ControllerSongs references")]
        public AudioSource source;

        protected SongData[] songs;

        /// <summary>
        /// The songs in list order: the list LoadSongFromText read last, else the bundled one, read
        /// on first use, once the settings that give the song server are up.
        /// </summary>
        public SongData[] levels
        {
            get
            {
                if (songs == null) SetLevels(Json.Get<SongList>("structure.songs"));
                return songs;
            }
        }

        public virtual SongData GetCurrentLevel()
        {
            return levels[controller.environment.index.song];
        }

        public virtual SongList LoadSongFromText(string text)
        {
            SongList songList = JsonUtility.FromJson<SongList>(text);
            SetLevels(songList);
            return songList;
        }

        /// <summary>
        /// A song's address is its file name on the song server of the settings.
        /// </summary>
        protected virtual void SetLevels(SongList songList)
        {
            songs = new SongData[songList.data.Length];
            for (int i = 0; i < songs.Length; i++)
            {
                SongInfo info = songList.data[i];
                songs[i] = new SongData { id = info.ID, title = info.Name, url = Settings.GetSongServer() + "/" + info.Path, filename = info.Path, start = info.Starttime, unlockType = info.UnlockType };
                if (info.BMP > 0) songs[i].bpm = info.BMP;
                if (info.Duration > 0) songs[i].duration = info.Duration;
            }
        }

        /// <summary>
        /// A song in the cache calls back at once; any other is downloaded under the process popup,
        /// which shows the progress and is hidden before the call back.
        /// </summary>
        public virtual void DownloadSong(System.Action action)
        {
            SongData song = GetCurrentLevel();
            if (File.Exists(GetPath(song)))
            {
                action();
                return;
            }
            controller.popups.process.Show(Popups.Process.Type.DOWNLOAD, (bool state, string path) =>
            {
                if (state)
                {
                    PlayerPrefs.SetString(GetKey(song), path);
                    PlayerPrefs.Save();
                }
                controller.popups.process.Hide(action);
            }, song.id, song.url);
        }

        /// <summary>
        /// Starts the current song as a run starts; it plays only while music is on.
        /// </summary>
        public virtual void OnGame()
        {
            StopAllCoroutines();
            StartCoroutine(Play(GetCurrentLevel()));
        }

        protected virtual System.Collections.IEnumerator Play(SongData song)
        {
            WWW www = new WWW(File.Exists(GetPath(song)) ? "file://" + GetPath(song) : song.url);
            yield return www;
            source.clip = www.GetAudioClip();
            Audio.Music.Fade(source, 1f, 0f, 1f, (AudioSource faded) => { });
        }

        public virtual void Pause()
        {
            source.Pause();
        }

        /// <summary>
        /// The song goes on only in a run; a pause that ends in another state keeps it silent.
        /// </summary>
        public virtual void Resume()
        {
            if (controller.state == Controller.State.GAME) source.UnPause();
        }

        public virtual void OnLose()
        {
            StopAllCoroutines();
            source.Stop();
        }

        public virtual void OnStore()
        {
            OnLose();
        }

        /// <summary>
        /// The cached file of a song, or an empty string.
        /// </summary>
        protected virtual string GetPath(SongData song)
        {
            return PlayerPrefs.GetString(GetKey(song));
        }

        protected virtual string GetKey(SongData song)
        {
            return "songs." + song.url;
        }
    }
}
