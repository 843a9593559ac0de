/*
 * Quest that counts status updates from the social network API and, on desktop builds, offers a
 * wall post with the quest's localized name when its reward is claimed.
 */
using System.Collections;

public class IFrameQuestBase : EventQuestBase
{
		public IFrameQuestBase() : base()
		{
			// Each instance subscribes when it is constructed, and each status set then reports
			// one "od_status" add event of 1.
			socialapi.DORDAVIOSocApi.GLOBAL_DISPATCHER.addEventListener(socialapi.NetworkEvent.STATUS_SET, new EventDispatcherDelegate(this.on_status_set));
		}

		private void on_status_set(SimpleEvent e)
		{
			QuestManager.add_event("od_status", string.Empty, 1, 0, "add");
		}

		protected override void on_reward_get()
		{
			if (Config.is_mobile)
			{
				return;
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("post", PostsList.POST_IFRAME_QUEST);
			hashtable.Add("params", new object[]
			{
				LanguageManager.get_key(base.base_class.name)
			});
			GenericBaseDialog<WallPostDialog>.show_dialog(hashtable);
		}
}
