/*
 * Quest that claims its own reward as soon as it is completed and, only on mobile, shows a reward
 * dialog in place of the base class's desktop wall post.
 */
using System.Collections;

public class IntegrationQuestBase : QuestBase
{
		public IntegrationQuestBase() : base()
		{
		}

		public override void refresh(bool force = false)
		{
			base.refresh(force);
			if (base.finished)
			{
				return;
			}
			// can_get_reward means completed but not yet rewarded, so the reward request is queued
			// without player action.
			if (base.can_get_reward)
			{
				this.get_reward();
			}
		}

		protected override void on_reward_get()
		{
			if (!Config.is_mobile)
			{
				return;
			}
			Hashtable hashtable = new Hashtable();
			hashtable.Add("text", "mobile_action_reward_text");
			hashtable.Add("title", "mobile_action_reward_title");
			hashtable.Add("ok_label", "mobile_action_reward_ok");
			GenericBaseDialog<RewardDialog>.show_dialog(hashtable);
		}
}
