/*
 * When the skill starts, plays a collect sound at the caster and, if the skill data names an aura
 * effect prefab, attaches a copy of it to the caster sized from the skill's range.
 */
using UnityEngine;

public class AuraSkill : InstantSkill
{
		protected string soundName;

		public AuraSkill() : base()
		{
		}

		public override void init()
		{
			base.init();
			if (!this.caster_object)
			{
				return;
			}
			string text = base.base_class.get_param<string>("_aura_effect_path");
			// The sound plays even when no aura prefab is configured.
			MonoSingleton<SoundManager>.Instance.play("resource_collect", this.caster_object.object_transform.position, false);
			if (!string.IsNullOrEmpty(text))
			{
				GameObject instatinatedPrefab = ResourcesManager.GetInstatinatedPrefab(text);
				instatinatedPrefab.transform.parent = this.caster_object.object_transform;
				instatinatedPrefab.transform.localPosition = Vector3.zero;
				// The scale is the range doubled on every axis, so a range of 4 gives a scale of
				// 8.
				instatinatedPrefab.transform.localScale = Vector3.one * base.base_class.get_param<float>("_range") * 2f;
			}
		}
}
