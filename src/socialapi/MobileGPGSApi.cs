/*
 * Implements the mobile social API on Google Play Game Services. connect starts authentication and
 * subscribes to the success and failure events, each of which unsubscribes itself when it fires.
 * Success dispatches ACCOUNT_CHANGE, while failure reports a "gpg" integration failure and leaves
 * service mode. disconnect signs out, then a coroutine waits for sign-out to finish before
 * refreshing the GUI. finished_achievments ensures each achievement id is unlocked at most once
 * until reset.
 */
using UnityEngine;
using System.Collections;

namespace socialapi
{
	public class MobileGPGSApi:IMobileApi
	{
		private Hashtable finished_achievments;
		
		public override void init ()
		{
			finished_achievments = new Hashtable();
		}
		
		public override void connect_after_load()
		{
			if(isConnected())
			{
				// An existing sign-in is handled as a fresh authentication, so listeners still get
				// ACCOUNT_CHANGE.
				authentication_succeeded_event(string.Empty);
			}
			Config.gui_manager.refresh_gui();
		}
		
		public override void connect ()
		{			
			if(isConnected())
                return;
			
			Config.scene.service_mode(true);
			
			PlayGameServices.authenticate();
			GPGManager.authenticationSucceededEvent += authentication_succeeded_event;
			GPGManager.authenticationFailedEvent += authentication_failed_event;
		}
		
		public override void disconnect ()
		{
			if(isConnected()) PlayGameServices.signOut();
            
			MonoSingleton<CoroutineManager>.Instance.StartCoroutine(process_signout());
		}
		
		public override string account
		{
			get
			{
				return PlayGameServices.getLocalPlayerInfo().playerId;
			}
		}
		
		public override bool isConnected ()
		{
			return PlayGameServices.isSignedIn();
		}
		
		public override void show_achievements()
		{
			PlayGameServices.showAchievements();
		}
		
		public override void add_achievement_progress (QuestBase quest, float progressCompleted)
		{
			// The progress value is ignored: the achievement named by the quest's "_android_id" is
			// unlocked outright.
			string id = quest.base_class.get_param<string>("_android_id", string.Empty);
			if(!finished_achievments.ContainsKey(id))
			{
				PlayGameServices.unlockAchievement(id, true);
				finished_achievments[id] = true;
			}
		}
		
		private void authentication_succeeded_event(string param)
		{
			GPGManager.authenticationSucceededEvent -= authentication_succeeded_event;
			dispatchEvent(new MobileApiEvent(MobileApiEvent.ACCOUNT_CHANGE));
		}
		
		private IEnumerator process_signout()
		{
			while(isConnected())
			{
				// Yielding a float in a Unity coroutine waits one frame, so this polls every frame
				// until the sign-out completes.
				yield return 0.1f;
			}
			Config.gui_manager.refresh_gui();
			Config.gui_manager.toggle_loading(false);
			Config.scene.service_mode(false);
			
			IntegrationManager.Instance.on_fail_integration("gpg");
		}
		
		private void authentication_failed_event(string obj)
		{
			RtsDebug.Log("GPGS", obj, null);
			GPGManager.authenticationFailedEvent -= authentication_failed_event;
			Debug.Log("Failed to connect with GooglePlay Games , Reason - > " + obj);
			Config.scene.service_mode(false);
			IntegrationManager.Instance.on_fail_integration("gpg");

			Config.gui_manager.toggle_loading(false);
		}
		
		public override void reset ()
		{
			finished_achievments.Clear();
			Config.scene.service_mode(false);
			// Removing both handlers keeps a later connect from adding a second subscription to
			// each event.
			GPGManager.authenticationSucceededEvent -= authentication_succeeded_event;
            GPGManager.authenticationFailedEvent -= authentication_failed_event;
		}
	}
}
