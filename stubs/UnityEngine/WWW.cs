// Stand-in for Unity's WWW and WWWForm: real HTTP, done synchronously in the constructor.
// The setting WWW_HOSTS (host=127.0.0.1:port,...) sends a named host's requests to that address; other hosts fail.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		public bool isDone { get { return true; } }
		public string error { get; private set; }
		public byte[] bytes { get; private set; }
		public string text { get { return bytes == null ? "" : System.Text.Encoding.UTF8.GetString(bytes); } }
		public Texture2D texture { get; private set; }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			// No image is ever decoded from the response, unlike Unity, which loads the downloaded
			// image into the texture; this one stays 8 by 8 and only takes the URL's file name on
			// success.
			texture = new Texture2D(8, 8) { name = "error" };
			try
			{
				var uri = new Uri(url);
				string address = Map(uri.Host);
				if (address == null) { error = "Couldn't resolve host name " + uri.Host; return; }
				var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, "http://" + address + uri.PathAndQuery);
				if (form != null) request.Content = new FormUrlEncodedContent(form.fields);
				using (HttpResponseMessage response = client.Send(request))
				{
					bytes = response.Content.ReadAsByteArrayAsync().Result;
					if (!response.IsSuccessStatusCode) { error = (int)response.StatusCode + " " + response.ReasonPhrase; return; }
				}
				texture.name = System.IO.Path.GetFileName(uri.AbsolutePath);
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		static string Map(string host)
		{
			foreach (string pair in (Environment.GetEnvironmentVariable("WWW_HOSTS") ?? "").Split(','))
			{
				string[] kv = pair.Split('=');
				if (kv.Length == 2 && kv[0].Trim() == host) return kv[1].Trim();
			}
			return null;
		}
	}
}
