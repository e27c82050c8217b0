// Stands in for the Unity engine's WWW and UnityEngine.Networking.UnityWebRequest: a real read, in the
// background, over HTTP (HttpClient) or from a file path or file:// URL.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Starts reading at once; a coroutine may yield it to wait until isDone.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		byte[] m_Bytes = new byte[0];
		string m_Error;
		long m_Read, m_Length;
		volatile bool m_Done;

		public string url { get; }
		public bool isDone { get { return m_Done; } }
		public float progress { get { return m_Done ? 1 : m_Length > 0 ? (float)Interlocked.Read(ref m_Read) / m_Length : 0; } }
		public int bytesDownloaded { get { return (int)Interlocked.Read(ref m_Read); } }
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		/// <summary>Null unless the read failed.</summary>
		public string error { get { return m_Done ? m_Error : null; } }
		public override bool keepWaiting { get { return !m_Done; } }

		public WWW(string url)
		{
			this.url = url;
			Task.Run(Read);
		}
		/// <summary>A clip named after the url (nothing is decoded).</summary>
		public AudioClip GetAudioClip(bool threeD = false, bool stream = false) { return new AudioClip { name = url }; }
		public void Dispose() { }

		async Task Read()
		{
			try
			{
				Stream stream;
				if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					HttpResponseMessage response = await http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
					if (!response.IsSuccessStatusCode) throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
					m_Length = response.Content.Headers.ContentLength ?? 0;
					stream = await response.Content.ReadAsStreamAsync();
				}
				else
				{
					stream = File.OpenRead(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url);
					m_Length = stream.Length;
				}
				using (stream)
				{
					MemoryStream data = new MemoryStream();
					byte[] buffer = new byte[65536];
					int n;
					while ((n = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
					{
						data.Write(buffer, 0, n);
						Interlocked.Add(ref m_Read, n);
					}
					m_Bytes = data.ToArray();
				}
			}
			catch (Exception e)
			{
				m_Error = e.Message;
			}
			m_Done = true;
		}
	}
}

namespace UnityEngine.Networking
{
	/// <summary>A GET request, read like WWW (the game only imports this namespace).</summary>
	public class UnityWebRequest : WWW
	{
		UnityWebRequest(string url) : base(url) { }
		public static UnityWebRequest Get(string url) { return new UnityWebRequest(url); }
	}
}
