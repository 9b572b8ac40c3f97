// Stand-in for the engine's WWW: a real HTTP (or file://) request, done at once in the constructor.
using System;
using System.IO;
using System.Net.Http;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			try
			{
				if (url.StartsWith("file://"))
				{
					string path = url.Substring("file://".Length);
					while (path.StartsWith("//")) path = path.Substring(1);
					bytes = File.ReadAllBytes(Uri.UnescapeDataString(path));
					return;
				}
				// The call blocks until the response arrives, while Unity's WWW returns at once
				// and fills in as the download proceeds.
				HttpResponseMessage response = form == null ? client.GetAsync(url).Result : client.PostAsync(url, form.Content()).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e)
			{
				error = (e is AggregateException && e.InnerException != null ? e.InnerException : e).Message;
			}
		}
	}
}
