// Stand-in for the Unity engine's WWW: a GET or POST in the background with one shared HttpClient.
// UNITY_WWW_BASE (e.g. http://127.0.0.1:8765) replaces the scheme, host and port of http(s) URLs;
// file:// URLs read the local file. A coroutine that yields a WWW waits until isDone, which
// turns true no sooner than the frame after the one that made the request.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient();
		internal static int pending;
		volatile bool done;
		readonly int frame_ = Engine.frame;
		string error_;
		byte[] bytes_;
		Texture2D texture_;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			Interlocked.Increment(ref pending);
			Task.Run(() => Fetch(url, postData));
		}

		async Task Fetch(string url, byte[] postData)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
					bytes_ = await File.ReadAllBytesAsync(url.Substring(7));
				else
				{
					HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Rebase(url));
					if (postData != null)
					{
						request.Content = new ByteArrayContent(postData);
						request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
					}
					using (HttpResponseMessage response = await client.SendAsync(request))
					{
						bytes_ = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode) error_ = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
			}
			catch (Exception e) { error_ = e.Message; }
			finally
			{
				done = true;
				Interlocked.Decrement(ref pending);
			}
		}

		static string Rebase(string url)
		{
			string baseUrl = Environment.GetEnvironmentVariable("UNITY_WWW_BASE");
			if (string.IsNullOrEmpty(baseUrl)) return url;
			if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) return url;
			return baseUrl.TrimEnd('/') + new Uri(url).PathAndQuery;
		}

		public bool isDone { get { return done && Engine.frame > frame_; } }
		public string error { get { return done ? error_ : null; } }
		public byte[] bytes { get { return done && bytes_ != null ? bytes_ : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		// A body that is no PNG image gives an unnamed 8x8 texture, as Unity does.
		public Texture2D texture
		{
			get
			{
				if (texture_ == null && done) texture_ = Texture2D.FromPng(bytes_) ?? new Texture2D(8, 8);
				return texture_ ?? new Texture2D(8, 8);
			}
		}
	}
}
