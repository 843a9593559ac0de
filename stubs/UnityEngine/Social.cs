// Stand-in for the engine (UnityEngine): Social and the social platform interfaces. Nobody is signed in here.
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IUserProfile
	{
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		void Authenticate(Action<bool> callback);
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
	}

	internal sealed class LocalUser : ILocalUser
	{
		public string id { get { return "0"; } }
		public bool authenticated { get { return false; } }
		public void Authenticate(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		/// <summary>
		/// The flag is ignored here. On iOS, Unity uses it to show a banner when an achievement
		/// completes.
		/// </summary>
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

namespace UnityEngine
{
	public static class Social
	{
		static readonly SocialPlatforms.ILocalUser user = new SocialPlatforms.LocalUser();

		public static SocialPlatforms.ILocalUser localUser { get { return user; } }
		public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback) { callback(new SocialPlatforms.IAchievement[0]); }
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(false); }
		public static void ShowAchievementsUI() { }
	}
}
