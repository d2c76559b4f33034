// Stand-in for Unity's Social API (UnityEngine.SocialPlatforms): offline, sign-in and reports call back false; reports are logged to stderr.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool underage { get; }
		void Authenticate(Action<bool> callback);
	}
}

// imported by the game, nothing used; a namespace exists in another assembly only through a type in it
namespace UnityEngine.SocialPlatforms.Impl { internal static class Imported { } }
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class Imported { } }

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class OfflineUser : ILocalUser
		{
			public string userName { get { return ""; } }
			public string id { get { return ""; } }
			public bool underage { get { return false; } }

			public void Authenticate(Action<bool> callback)
			{
				callback(false);
			}
		}

		public static ILocalUser localUser { get; } = new OfflineUser();

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			Debug.Log("Social.ReportScore: " + board + " " + score);
			callback(false);
		}

		public static void ReportProgress(string achievementId, double progress, Action<bool> callback)
		{
			Debug.Log("Social.ReportProgress: " + achievementId + " " + progress);
			callback(false);
		}

		public static void ShowLeaderboardUI()
		{
			Console.WriteLine("Social.ShowLeaderboardUI");
		}

		public static void ShowAchievementsUI()
		{
			Console.WriteLine("Social.ShowAchievementsUI");
		}
	}
}
