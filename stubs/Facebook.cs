// Stand-in for the Facebook SDK (namespaces Facebook.Unity and Facebook.MiniJSON), a sign-in
// service that can't be had here. It is not the real one: no account can sign in on this
// machine, so a log-in answers "cancelled" (no error, IsLoggedIn stays false). Only a test's own
// call to FB.SetStandInAccount makes the next log-in succeed; FB.API then answers that account's
// fields. Callbacks are called at once.
using System.Collections.Generic;
using System.Text.Json;

namespace Facebook.Unity
{
	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isUnityShown);
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod { GET, POST, DELETE }

	public class AccessToken
	{
		public AccessToken(string tokenString) { TokenString = tokenString; }
		public string TokenString { get; private set; }
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IAccessTokenRefreshResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { }

	internal class Result : ILoginResult, IAccessTokenRefreshResult, IGraphResult
	{
		public Result(string error, string rawResult, AccessToken accessToken)
		{
			Error = error;
			RawResult = rawResult;
			AccessToken = accessToken;
			ResultDictionary = MiniJSON.Json.Deserialize(rawResult) as IDictionary<string, object>;
		}
		public string Error { get; private set; }
		public string RawResult { get; private set; }
		public IDictionary<string, object> ResultDictionary { get; private set; }
		public AccessToken AccessToken { get; private set; }
	}

	public static class FB
	{
		private static Dictionary<string, object> standInAccount;
		private static AccessToken token;

		public static bool IsInitialized { get; private set; }

		public static bool IsLoggedIn { get { return token != null; } }

		/// <summary>For tests only: the account the next log-in signs in with (null: none, log-ins are cancelled).</summary>
		public static void SetStandInAccount(string id, string name, string email)
		{
			standInAccount = id == null ? null : new Dictionary<string, object> { { "id", id }, { "name", name }, { "email", email } };
			token = null;
		}

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
		{
			IsInitialized = true;
			if (onInitComplete != null) onInitComplete();
		}

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
		{
			if (standInAccount == null)
			{
				token = null;
				if (callback != null) callback(new Result(null, "{\"cancelled\":true}", null));
				return;
			}
			token = new AccessToken("stand-in-token-" + standInAccount["id"]);
			if (callback != null) callback(new Result(null, "{\"access_token\":\"" + token.TokenString + "\"}", token));
		}

		public static void LogOut()
		{
			token = null;
		}

		/// <summary>Answers the signed-in account's id, name and email, whatever the query asks.</summary>
		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			if (callback == null) return;
			if (!IsLoggedIn)
				callback(new Result("Not logged in", "{}", null));
			else
				callback(new Result(null, JsonSerializer.Serialize(standInAccount), token));
		}

		public static class Mobile
		{
			public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
			{
				if (callback == null) return;
				if (!IsLoggedIn)
					callback(new Result("Not logged in", "{}", null));
				else
					callback(new Result(null, "{\"access_token\":\"" + token.TokenString + "\"}", token));
			}
		}
	}
}

namespace Facebook.MiniJSON
{
	public static class Json
	{
		/// <summary>JSON text to Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, double, bool or null.</summary>
		public static object Deserialize(string json)
		{
			if (string.IsNullOrEmpty(json)) return null;
			try
			{
				using (JsonDocument document = JsonDocument.Parse(json))
					return Convert(document.RootElement);
			}
			catch (JsonException)
			{
				return null;
			}
		}

		private static object Convert(JsonElement element)
		{
			switch (element.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> dictionary = new Dictionary<string, object>();
					foreach (JsonProperty property in element.EnumerateObject())
						dictionary[property.Name] = Convert(property.Value);
					return dictionary;
				case JsonValueKind.Array:
					List<object> list = new List<object>();
					foreach (JsonElement item in element.EnumerateArray())
						list.Add(Convert(item));
					return list;
				case JsonValueKind.String:
					return element.GetString();
				case JsonValueKind.Number:
					long integer;
					return element.TryGetInt64(out integer) ? (object)integer : element.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}
	}
}
