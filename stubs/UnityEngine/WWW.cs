// Stand-in for the Unity engine's WWW and so for the network and the promotion server: it answers
// http://HOST/PATH from the file HOST/PATH under the folder that the host program sets in Root, and
// fails while the device is offline. A test may make an address answer late.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		/// <summary>The folder that stands for the web; each host is a folder inside it.</summary>
		public static string Root = "www";

		/// <summary>Seconds that an address takes to answer; a test may slow one down.</summary>
		public static readonly Dictionary<string, float> Latency = new Dictionary<string, float>();

		readonly float answerTime;

		public WWW(string url)
		{
			int scheme = url.IndexOf("://", StringComparison.Ordinal);
			string path = Path.Combine(Root, scheme >= 0 ? url.Substring(scheme + 3) : url);
			if (!AndroidDevice.Online)
			{
				error = "Cannot resolve destination host";
			}
			else if (File.Exists(path))
			{
				bytes = File.ReadAllBytes(path);
				text = Encoding.UTF8.GetString(bytes);
			}
			else
			{
				error = "404 Not Found";
			}
			answerTime = Time.unscaledTime + (Latency.TryGetValue(url, out float seconds) ? seconds : 0);
		}

		public string text { get; } = "";
		public byte[] bytes { get; } = new byte[0];
		public string error { get; }
		public bool isDone => Time.unscaledTime >= answerTime;

		public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);

		public void Dispose() { }
	}
}
