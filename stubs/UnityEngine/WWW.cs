// Stand-in for Unity's WWW and WWWForm: a real HTTP request through HttpClient, started at
// construction; coroutines wait on isDone.
using System;
using System.Collections;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		static int inFlight;

		/// <summary>Requests sent and not answered yet: the host may let them finish between its frames.</summary>
		public static int InFlight { get { return inFlight; } }

		volatile bool done;
		byte[] data = new byte[0];
		string err;

		public WWW(string url) : this(url, null, null) { }

		/// <summary>A POST when postData is given. Content-Length is left to the transport.</summary>
		public WWW(string url, byte[] postData, Hashtable headers)
		{
			try
			{
				HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
				if (postData != null) req.Content = new ByteArrayContent(postData);
				if (headers != null)
					foreach (DictionaryEntry h in headers)
					{
						string key = Convert.ToString(h.Key, CultureInfo.InvariantCulture), value = Convert.ToString(h.Value, CultureInfo.InvariantCulture);
						if (string.Equals(key, "Content-Length", StringComparison.OrdinalIgnoreCase)) continue;
						if (!req.Headers.TryAddWithoutValidation(key, value) && req.Content != null)
							req.Content.Headers.TryAddWithoutValidation(key, value);
					}
				System.Threading.Interlocked.Increment(ref inFlight);
				_ = Send(req);
			}
			catch (Exception e)
			{
				err = e.Message;
				done = true;
			}
		}

		async Task Send(HttpRequestMessage req)
		{
			try
			{
				using (HttpResponseMessage resp = await client.SendAsync(req))
				{
					byte[] body = await resp.Content.ReadAsByteArrayAsync();
					if (resp.IsSuccessStatusCode) data = body;
					else err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			done = true;
			System.Threading.Interlocked.Decrement(ref inFlight);
		}

		public bool isDone { get { return done; } }
		/// <summary>Null on success; the failure, or the status of a non-2xx reply.</summary>
		public string error { get { return done ? err : null; } }
		/// <summary>The body of a successful reply; empty until then or after a failure.</summary>
		public byte[] bytes { get { return done ? data : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }

		public Texture2D texture
		{
			get
			{
				if (!done || err != null) return null;
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(data);
				return t;
			}
		}
	}

	/// <summary>Built by the code but never filled or sent.</summary>
	public class WWWForm
	{
	}
}
