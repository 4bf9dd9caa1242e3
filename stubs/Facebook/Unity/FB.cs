// Stand-in for the Facebook SDK's sign-in and Graph API. FB answers from an in-memory graph (the
// player, friends and their scores) that the host program sets in FacebookGraph. Login grants the
// asked permissions unless a test makes the user cancel. While the device is offline, login, Graph and
// app requests answer with a network error. Results implement the project's own result interfaces
// (src/Facebook/Unity/FacebookBase.cs).
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
	public static class FacebookSettings
	{
		public static string AppId = "0";
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }

		public IEnumerable<string> Permissions { get; internal set; }
	}

	public class FacebookPlayer
	{
		public string Id;
		public string Name;
		/// <summary>Null for a player who has never posted a score, and so is not in the scores list.</summary>
		public int? Score;
	}

	/// <summary>The in-memory graph: the player, friends and scores. Tests may make the SDK fail to
	/// start, the user cancel a login or the pictures fail.</summary>
	public static class FacebookGraph
	{
		public static string SelfId = "";
		public static readonly List<FacebookPlayer> Players = new List<FacebookPlayer>();
		public static bool InitFails, CancelLogin, FailPictures;

		internal static void Reset()
		{
			Players.Clear();
			SelfId = "";
			InitFails = CancelLogin = FailPictures = false;
			AccessToken.CurrentAccessToken = null;
			FB.IsInitialized = false;
		}
	}

	public class ResultContainer { }

	public interface IFacebookCallbackHandler { }

	public interface IFacebookResultHandler { }

	class Result : IGraphResult, ILoginResult, IAppRequestResult
	{
		public string Error { get; set; }
		public string RawResult { get; set; } = "";
		public bool Cancelled { get; set; }
		public IDictionary<string, object> ResultDictionary => MiniJSON.Json.Deserialize(RawResult) as Dictionary<string, object>;
		public IList<object> ResultList => null;
		public Texture2D Texture { get; set; }
		public AccessToken AccessToken { get; set; }
		public string RequestID { get; set; }
		public IEnumerable<string> To { get; set; }
	}

	public static class FB
	{
		const string NoNetwork = "Network error: no connection";

		public static bool IsInitialized { get; internal set; }

		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

		public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
		{
			IsInitialized = !FacebookGraph.InitFails;
			Host.Print("[facebook] " + (IsInitialized ? "initialized" : "could not start"));
			Host.Post(() => onInitComplete?.Invoke());
		}

		public static void ActivateApp() => Host.Print("[facebook] app activated");

		public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

		public static void LogInWithPublishPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback) => LogIn(permissions, callback);

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			Host.Print("[facebook] login asks " + string.Join(",", permissions) + (FacebookGraph.CancelLogin ? ": cancelled" : ""));
			Result result = AndroidDevice.Online ? new Result { Cancelled = FacebookGraph.CancelLogin } : new Result { Error = NoNetwork };
			if (!result.Cancelled && result.Error == null)
			{
				IEnumerable<string> granted = AccessToken.CurrentAccessToken?.Permissions ?? new string[0];
				AccessToken.CurrentAccessToken = new AccessToken { Permissions = granted.Union(permissions).ToList() };
				result.AccessToken = AccessToken.CurrentAccessToken;
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { ["user_id"] = FacebookGraph.SelfId });
			}
			// The callback runs before LogIn returns in this stub, whereas the real SDK answers
			// only after its login dialog completes.
			callback?.Invoke(result);
		}

		public static void LogOut()
		{
			AccessToken.CurrentAccessToken = null;
			Host.Print("[facebook] logged out");
		}

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			Host.Print("[facebook] " + method + " " + query + (formData != null ? " " + string.Join(",", formData.Select(p => p.Key + "=" + p.Value)) : ""));
			Result result = new Result();
			FacebookPlayer self = FacebookGraph.Players.FirstOrDefault(p => p.Id == FacebookGraph.SelfId);
			if (!AndroidDevice.Online)
			{
				result.Error = NoNetwork;
			}
			else if (!IsLoggedIn)
			{
				result.Error = "An active access token must be used to query information about the current user.";
			}
			else if (query == "me?fields=id")
			{
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { ["id"] = FacebookGraph.SelfId });
			}
			else if (query == FacebookSettings.AppId + "/scores" && method == HttpMethod.GET)
			{
				var data = FacebookGraph.Players.Where(p => p.Score != null).OrderByDescending(p => p.Score)
					.Select(p => new Dictionary<string, object> { ["user"] = new Dictionary<string, object> { ["name"] = p.Name, ["id"] = p.Id }, ["score"] = p.Score });
				result.RawResult = JsonSerializer.Serialize(new Dictionary<string, object> { ["data"] = data });
			}
			else if (query == "me/scores" && method == HttpMethod.POST)
			{
				if (!AccessToken.CurrentAccessToken.Permissions.Contains("publish_actions"))
				{
					result.Error = "(#200) Requires extended permission: publish_actions";
				}
				else
				{
					self.Score = int.Parse(formData["score"]);
					result.RawResult = "{\"success\":true}";
				}
			}
			else if (query.Contains("/picture?") && FacebookGraph.Players.Any(p => query.StartsWith(p.Id + "/")) && !FacebookGraph.FailPictures)
			{
				result.Texture = new Texture2D(60, 60) { name = "picture of " + query.Substring(0, query.IndexOf('/')) };
			}
			else
			{
				result.Error = "(#803) Some of the aliases you requested do not exist: " + query;
			}
			// The callback runs within the call in this stub, whereas the real SDK answers a Graph
			// request later, once the network reply arrives.
			callback?.Invoke(result);
		}

		public static void AppRequest(string message, IEnumerable<string> to = null, string title = "", FacebookDelegate<IAppRequestResult> callback = null)
		{
			Host.Print("[facebook] app request \"" + title + "\": " + message);
			Result result = !AndroidDevice.Online ? new Result { Error = NoNetwork }
				: new Result { Cancelled = FacebookGraph.CancelLogin, RequestID = "request", To = FacebookGraph.Players.Where(p => p.Id != FacebookGraph.SelfId).Select(p => p.Id).ToList() };
			callback?.Invoke(result);
		}
	}
}
