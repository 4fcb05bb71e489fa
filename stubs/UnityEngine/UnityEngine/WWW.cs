// Stand-in for Unity 4's WWW and WWWForm: real HTTP (System.Net.Http) on a background task. Env WWW_REDIRECT=http://127.0.0.1:PORT
// sends every request there, path and query kept; no other address than the loopback one is ever reached.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
		public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
		/// <summary>application/x-www-form-urlencoded body</summary>
		internal string Encode()
		{
			StringBuilder sb = new StringBuilder();
			foreach (var f in fields) sb.Append(sb.Length == 0 ? "" : "&").Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
			return sb.ToString();
		}
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false }) { Timeout = TimeSpan.FromSeconds(30) };
		volatile bool done;
		byte[] data;
		string err;
		Texture2D tex;
		AssetBundle bundle;

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			System.Threading.Interlocked.Increment(ref pending);
			Task.Run(() => Fetch(url, form));
		}

		static int pending;
		/// <summary>for the host: requests under way</summary>
		public static int pendingCount => pending;

		public string url { get; }
		public bool isDone => done;
		/// <summary>null when the request succeeded</summary>
		public string error => done ? err : null;
		public byte[] bytes => done ? data ?? new byte[0] : new byte[0];
		public string text => Encoding.UTF8.GetString(bytes);
		/// <summary>the art is not held: a blank texture</summary>
		public Texture2D texture => tex ??= new Texture2D();
		/// <summary>a bundle whose main asset is a blank texture, as the art is not held</summary>
		public AssetBundle assetBundle => done && err == null ? bundle ??= new AssetBundle { mainAsset = new Texture2D() } : null;

		public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

		/// <summary>URL-encoding as WWW's: spaces as '+'</summary>
		public static string EscapeURL(string s) => HttpUtility.UrlEncode(s, Encoding.UTF8);
		public static string UnEscapeURL(string s) => HttpUtility.UrlDecode(s, Encoding.UTF8);

		/// <summary>the address actually asked: WWW_REDIRECT's scheme, host and port with the path and query named</summary>
		static Uri Target(string url)
		{
			Uri u = new Uri(url);
			string redirect = Environment.GetEnvironmentVariable("WWW_REDIRECT");
			return string.IsNullOrEmpty(redirect) ? u : new Uri(new Uri(redirect), u.PathAndQuery);
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				Uri target = Target(url);
				if (!target.IsLoopback) throw new InvalidOperationException("Cannot resolve destination host " + target.Host);
				HttpRequestMessage req = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
				if (form != null)
				{
					req.Content = new ByteArrayContent(Encoding.ASCII.GetBytes(form.Encode()));
					req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
				}
				using HttpResponseMessage res = await client.SendAsync(req);
				data = await res.Content.ReadAsByteArrayAsync();
				if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			done = true;
			System.Threading.Interlocked.Decrement(ref pending);
		}
	}
}
