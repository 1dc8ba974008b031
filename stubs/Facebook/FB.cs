// Stands in for the Facebook SDK (Facebook.Unity): a login that always succeeds for this device, with a made-up token
// that the game-server stand-in takes as a Facebook account, and app requests that are only numbered.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity {
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public static class FB {
		static int _requests;

		public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

		/// <summary>
		/// Logs in as the user whose id is this device's id; the token is "fb-" + that id.
		/// </summary>
		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) {
			string userId = SystemInfo.deviceUniqueIdentifier;
			AccessToken.CurrentAccessToken = new AccessToken(userId, "fb-" + userId);
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict["user_id"] = userId;
			dict["access_token"] = AccessToken.CurrentAccessToken.TokenString;
			dict["granted_permissions"] = new List<string>(permissions ?? new string[0]);
			if (callback != null) callback(new Result(dict, null));
		}

		public static void LogOut() {
			AccessToken.CurrentAccessToken = null;
		}

		/// <summary>
		/// Sends nothing; answers with a new request id under "request", or an error when not logged in.
		/// </summary>
		public static void AppRequest(string message, IEnumerable<string> to, IEnumerable<object> filters, IEnumerable<string> excludeIds,
			int? maxRecipients, string data, string title, FacebookDelegate<IAppRequestResult> callback) {
			Dictionary<string, object> dict = new Dictionary<string, object>();
			if (IsLoggedIn) dict["request"] = (++_requests).ToString();
			if (callback != null) callback(new Result(dict, IsLoggedIn ? null : "Not logged in"));
		}

		class Result : ILoginResult, IAppRequestResult {
			public string Error { get; private set; }
			public string RawResult { get; private set; }
			public bool Cancelled { get { return false; } }
			public IDictionary<string, object> ResultDictionary { get; private set; }

			public Result(Dictionary<string, object> dict, string error) {
				ResultDictionary = dict;
				Error = error;
				RawResult = MiniJSON.Json.Serialize(dict);
			}
		}
	}

	public class AccessToken {
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; private set; }
		public string TokenString { get; private set; }

		public AccessToken(string userId, string tokenString) {
			UserId = userId;
			TokenString = tokenString;
		}
	}

	public interface IResult {
		string Error { get; }
		string RawResult { get; }
		bool Cancelled { get; }
		IDictionary<string, object> ResultDictionary { get; }
	}

	public interface ILoginResult : IResult { }

	public interface IAppRequestResult : IResult { }
}
