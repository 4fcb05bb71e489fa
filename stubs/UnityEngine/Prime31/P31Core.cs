// Stand-in for Prime31's P31RestKit core (namespace Prime31): P31Error, HTTPVerb, JsonObject and the Facebook
// Graph client. The Graph client answers from the signed-in stand-in user (see FacebookAndroid): "me" gives
// {id, name} with the FACEBOOK_USER name as both, and a request for friends lists the ids in the setting
// FACEBOOK_FRIENDS (comma-separated; none when unset), each named as its id, without a picture.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public enum HTTPVerb { GET }

	public class JsonObject : Dictionary<string, object> { }

	public class P31Error
	{
		public string message;
		public string domain;
		public int code;
		public Dictionary<string, object> userInfo = new Dictionary<string, object>();
	}

	public class Facebook
	{
		static Facebook mInstance;

		public static Facebook instance { get { return mInstance ?? (mInstance = new Facebook()); } }

		public string accessToken;

		/// <summary>Answers a Graph request at once: completion(error, result), result a JsonObject.</summary>
		public void graphRequest(string path, HTTPVerb verb, Action<string, object> completion)
		{
			string user = FacebookAndroid.sessionUser;
			string node = path.Split('?')[0];
			if (user == null || string.IsNullOrEmpty(accessToken) || accessToken != FacebookAndroid.getAccessToken())
			{
				completion("OAuthException: an active access token must be used", null);
				return;
			}
			if (node != "me")
			{
				completion("GraphMethodException: unsupported request " + path, null);
				return;
			}
			JsonObject me = new JsonObject();
			me["id"] = user;
			foreach (string field in TopFields(path))
			{
				if (field == "name") me["name"] = user;
				if (field == "friends") me["friends"] = new JsonObject { { "data", Friends() } };
			}
			completion(null, me);
		}

		static List<object> Friends()
		{
			List<object> list = new List<object>();
			foreach (string id in (Environment.GetEnvironmentVariable("FACEBOOK_FRIENDS") ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				JsonObject picture = new JsonObject { { "data", new JsonObject { { "is_silhouette", true }, { "url", "" } } } };
				list.Add(new JsonObject { { "id", id.Trim() }, { "name", id.Trim() }, { "picture", picture } });
			}
			return list;
		}

		/// <summary>The top-level names of "fields=a,b.fields(c,d)" (all of id,name when none are asked for).</summary>
		static List<string> TopFields(string path)
		{
			int at = path.IndexOf("fields=", StringComparison.Ordinal);
			List<string> fields = new List<string>();
			if (at < 0) { fields.Add("id"); fields.Add("name"); return fields; }
			int depth = 0, start = at + 7;
			for (int i = start; i <= path.Length; i++)
			{
				char c = i < path.Length ? path[i] : ',';
				if (c == '(') depth++;
				else if (c == ')') depth--;
				else if ((c == ',' || c == '&') && depth == 0)
				{
					string f = path.Substring(start, i - start);
					int cut = f.IndexOfAny(new[] { '.', '(' });
					fields.Add(cut < 0 ? f : f.Substring(0, cut));
					start = i + 1;
					if (c == '&') break;
				}
			}
			return fields;
		}
	}
}
