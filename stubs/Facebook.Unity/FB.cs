// Service stand-in: a plain replacement for the sign-in and graph service the scripts call, with no
// network. Login grants what is asked for and stays in memory; the one signed-in player's score is
// kept in scores.txt beside PlayerPrefs' file, as a server keeps it between runs; pictures are blank
// textures; a share answers with a post id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<in T>(T result) where T : IResult;
	public delegate void InitDelegate();
	public enum HttpMethod { GET, POST, DELETE }

	public interface IResult
	{
		string Error { get; }
		IDictionary<string, object> ResultDictionary { get; }
		string RawResult { get; }
		bool Cancelled { get; }
	}
	public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
	public interface IGraphResult : IResult { Texture2D Texture { get; } }
	public interface IShareResult : IResult { string PostId { get; } }

	class Result : ILoginResult, IGraphResult, IShareResult
	{
		public string Error { get; set; }
		public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
		public string RawResult { get; set; } = "";
		public bool Cancelled { get; set; }
		public AccessToken AccessToken { get; set; }
		public Texture2D Texture { get; set; }
		public string PostId { get; set; }
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; internal set; }
		public string UserId { get; internal set; }
		public IEnumerable<string> Permissions { get; internal set; }
	}

	public static class FB
	{
		const string PlayerId = "10000", PlayerName = "Player";
		static string ScoresPath => Path.Combine(PlayerPrefs.Folder, "scores.txt");
		static int? storedScore
		{
			get => File.Exists(ScoresPath) ? int.Parse(File.ReadAllText(ScoresPath)) : null;
			set { Directory.CreateDirectory(PlayerPrefs.Folder); File.WriteAllText(ScoresPath, value.ToString()); }
		}
		static int posts;
		public static bool IsInitialized { get; private set; }
		public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
		/// <summary>The description of the last link shared.</summary>
		public static string sharedDescription { get; private set; }

		internal static void Reset()
		{
			IsInitialized = false;
			AccessToken.CurrentAccessToken = null;
			sharedDescription = null;
			posts = 0;
		}

		/// <summary>
		/// Init calls onInitComplete at once here; the Facebook SDK's Init finishes asynchronously.
		/// </summary>
		public static void Init(InitDelegate onInitComplete = null) { IsInitialized = true; onInitComplete?.Invoke(); }
		/// <summary>
		/// Empty here; the SDK's ActivateApp logs an app activation event.
		/// </summary>
		public static void ActivateApp() { }

		public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);
		public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

		static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
		{
			IEnumerable<string> granted = AccessToken.CurrentAccessToken?.Permissions ?? new string[0];
			// Grants every asked permission with no login dialog, so login never cancels or fails
			// here, unlike the SDK.
			AccessToken.CurrentAccessToken = new AccessToken { UserId = PlayerId, Permissions = granted.Union(permissions ?? new string[0]).ToList() };
			callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken });
		}

		static Dictionary<string, object> Entry(int score) => new Dictionary<string, object> {
			{ "score", score }, { "user", new Dictionary<string, object> { { "name", PlayerName }, { "id", PlayerId } } } };

		public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
		{
			string path = query.Split('?')[0];
			var result = new Result();
			// Scores go to a local file, not to a Graph API request as in the SDK.
			if (path == "/me/scores" && method == HttpMethod.POST)
			{
				storedScore = int.Parse(formData["score"]);
				result.ResultDictionary["success"] = true;
			}
			else if ((path == "/me/scores" || path == "/app/scores") && method == HttpMethod.GET)
				result.ResultDictionary["data"] = storedScore is int score ? new List<object> { Entry(score) } : new List<object>();
			else if (path.EndsWith("/picture")) result.Texture = new Texture2D(120, 120);
			else result.Error = "Unknown request " + query;
			callback?.Invoke(result);
		}

		public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
		{
			sharedDescription = contentDescription;
			// No share dialog opens, unlike the SDK; the callback gets a post id at once.
			callback?.Invoke(new Result { PostId = PlayerId + "_" + ++posts });
		}
	}
}
