// Stand-in for the ResouceDownloadWithCache plug-in: downloads a file once per (url, version) into
// <persistentDataPath>/cache and hands back the cached path (Popups/Process.cs, DOWNLOAD).
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public enum CachingType
{
    Asset
}

public class ResouceDownloadWithCache
{
    private static ResouceDownloadWithCache _instance;

    public static ResouceDownloadWithCache instance
    {
        get { return _instance ??= new ResouceDownloadWithCache(); }
    }

    /// <summary>
    /// A cached file answers at once with progress 1 and a null www. Otherwise the url is read
    /// with WWW, progress is reported each frame, the bytes are cached and onDone gets the www
    /// and the cached path; a failed read gets a null path.
    /// </summary>
    public IEnumerator CoroutineLoadFromCacheOrDownload(string url, int version, CachingType type, Action<float> onProgress, Action<WWW, string> onDone)
    {
        string name = type + "_" + Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(url))) + "_" + version + Path.GetExtension(url.Split('?')[0]);
        string path = Path.Combine(Application.persistentDataPath, "cache", name);
        if (File.Exists(path))
        {
            onProgress(1f);
            onDone(null, path);
            yield break;
        }
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            onProgress(www.progress);
            yield return null;
        }
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log("Download failed: " + url + ": " + www.error);
            onDone(www, null);
            yield break;
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, www.bytes);
        onProgress(1f);
        onDone(www, path);
    }
}
