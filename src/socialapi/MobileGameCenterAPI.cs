/*
 * Implements the mobile social API on Game Center through Unity's Social API. connect calls
 * Authenticate, and process_authentication acts only on callbacks that follow a connect call. If
 * authentication fails within two seconds of that call, the Game Center app is opened instead. A
 * cached achievement list, reloaded after sign-in and after each successful report, supplies
 * current progress and skips completed achievements. finished_achievments limits reporting to one
 * call per id until reset.
 */
using UnityEngine;
using System.Collections;
using System;

namespace socialapi
{
	public class MobileGameCenterAPI:IMobileApi
	{
		private UnityEngine.SocialPlatforms.IAchievement[] achievements;
		
		private Hashtable finished_achievments;
		private bool _connect_called = false;
		private bool _last_login_fails = false;
		private bool _auth_called = false;
		private DateTime _login_call_time;
		
		public override bool isConnected ()
		{
			if(UnityEngine.Social.localUser.authenticated)
				return true;
			return false;
		}
		

		public override void init ()
		{
			finished_achievments = new Hashtable();
		}
		
		
		public override void connect_after_load()
		{
			if(isConnected())
			{
				dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE));
			} else
			{
				connect();
			}
			Config.gui_manager.refresh_gui();
		}
				
		public override void connect ()
		{
			// Authentication is skipped only when "gc" is fully integrated and the user is already
			// signed in.
			if(IntegrationManager.Instance.is_full_integrated("gc") == false || isConnected() == false)
			{
				_connect_called = true;
				_login_call_time = DateTime.Now;
				RtsDebug.Log("GC Api", "Authenticate");
				Social.localUser.Authenticate(process_authentication);
			}			
		}

		private void connect_with_system ()
		{
			if(IntegrationManager.Instance.is_full_integrated("gc") == false || isConnected() == false)
			{
				_connect_called = true;
				RtsDebug.Log("GC Api", "fail to fast, showing system window");
				Application.OpenURL("gamecenter:");
			}
		}
		
		
		public override void disconnect ()
		{
			Config.gui_manager.toggle_loading(false);
			Config.scene.service_mode(false);
		}
		
		public override string account
		{
			get
			{
				return Social.localUser.id;
			}
		}
		
		public override void show_achievements()
		{
			Social.ShowAchievementsUI();
		}
		
		public override void add_achievement_progress (QuestBase quest, float progressCompleted)
		{
			string id = quest.base_class.get_param<string>("_ios_id", string.Empty);
			if(!finished_achievments.ContainsKey(id))
			{
				UnityEngine.SocialPlatforms.IAchievement achievement = get_achievement(id);
				if(achievement != null) 
				{
					// Progress is added to the cached value: 40 already completed plus 25 is
					// reported as 65.
					report_achievement_progress(id, (float)achievement.percentCompleted + progressCompleted);	
				}
				else
					report_achievement_progress(id, progressCompleted);
				
				// The id is marked even if the report below is skipped, so later calls for it are
				// ignored until reset.
				finished_achievments[id] = true;
			}
		}
		
		private void report_achievement_progress(string achievementID, float progressCompleted)
	    {
	        if (Social.localUser.authenticated && !is_achievement_complete(achievementID))
	        {
	            // Reloading after a successful report keeps the cache current for
	            // is_achievement_complete and get_achievement.
	            Social.ReportProgress(achievementID, progressCompleted, (bool result) => { if(result)load_achievments();});
	        }
	    }

		private void load_achievments()
		{
			UnityEngine.Social.LoadAchievements(process_loaded_achievements);
		}
		
		private void process_authentication(bool success)
		{
			// Resetting the flag means a repeated callback for the same connect call is ignored.
			if(_connect_called == false)
				return;
			_connect_called = false;
			// When Config.is_connected is false the result is dropped, leaving _last_login_fails
			// and the GUI untouched.
			if(Config.is_connected == false)
				return;
			_last_login_fails = !success;
            
			RtsDebug.Log("GC Api", "process_authentication "+success);
			if(success)
			{
				load_achievments();
                UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ShowDefaultAchievementCompletionBanner(true);
				dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE));
				Config.gui_manager.refresh_gui();
			}
			else
			{
				IntegrationManager.Instance.on_fail_integration("gc");
				Config.scene.service_mode(false);
				Config.gui_manager.toggle_loading(false);
				// A failure within 2000 ms (say 500 ms) falls back to the system Game Center
				// window, while a slower failure does not.
				if((float)(DateTime.Now - _login_call_time).TotalMilliseconds <= 2000)
					connect_with_system();
			}
		}
		
		private void process_loaded_achievements(UnityEngine.SocialPlatforms.IAchievement[] achievements)
		{
			this.achievements = achievements;
		}

		/// <summary>
		/// An empty cache reports nothing as complete, so progress is still sent before the first
		/// load.
		/// </summary>
		private bool is_achievement_complete(string achievementID)
		{
			if(achievements != null)
			{
				foreach(UnityEngine.SocialPlatforms.IAchievement desc in achievements)
				{
					if(desc.id == achievementID && desc.completed == true)
					{
						return true;
					}
				}
			}
			return false;
		}
		
		private UnityEngine.SocialPlatforms.IAchievement get_achievement(string achievementID)
		{
			if(achievements != null)
			{
				foreach(UnityEngine.SocialPlatforms.IAchievement desc in achievements)
				{
					if(desc.id == achievementID)
					{
						return desc;
					}
				}
			}
			return null;
		}
		
		public override void reset ()
		{
			finished_achievments.Clear();
		}
	}
}
