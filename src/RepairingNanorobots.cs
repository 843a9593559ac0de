/*
 * On cast, creates a dummy object at the caster's ground position, makes that dummy the caster and
 * has it use this skill, optionally attaching an aura visual sized to the range. After that first
 * cast, every "tick" event runs base.process_skill instead of the normal event route, so the skill
 * keeps acting from the dummy.
 */
using System.Collections.Generic;
using UnityEngine;

public class RepairingNanorobots : InstantSkill
{
	/// <summary>
	/// Set at the end of process_skill; from then on, ticks bypass base.process_event.
	/// </summary>
	private bool _casted = false;

	public override bool process_event (string skill_event, object param = null)
	{
		if (_casted && skill_event == "tick") 
			return base.process_skill (null);
	
		return base.process_event (skill_event, param);	
	}

	protected override bool process_skill (object param)
	{
		// The dummy's 2D position takes the caster's x and z and drops the height.
		DummyObject dummy = DummyObject.CreateDummy(
			new Vector2(caster_object.transform.position.x, caster_object.transform.position.z),
			this);
		if (!string.IsNullOrEmpty(_main_effect.field))
		{
			// Copies the caster's attribute named by the effect field onto the dummy before the
			// caster is replaced.
			dummy.attributes.SetAttribute(_main_effect.field, caster_object.attributes.GetAttribute(_main_effect.field));
		}
		// From here on, caster_object is the dummy, so the sound position below and all later
		// processing use the dummy.
		caster_object = dummy;
		dummy.use_skill(this);
		
		var effect_path = base_class.get_param<string>("_aura_effect_path");
		if (!string.IsNullOrEmpty(effect_path))
		{
			var effect = ResourcesManager.GetInstatinatedPrefab(effect_path);
			effect.transform.parent = dummy.object_transform;
			effect.transform.localPosition = Vector3.zero;
			// The scale is twice _range, i.e. a diameter: a range of 3 gives a scale of 6.
			effect.transform.localScale = Vector3.one * base_class.get_param<float>("_range") * 2;
		}
		MonoSingleton<SoundManager>.Instance.play("resource_collect", caster_object.object_transform.position);
		_casted = true;

		return true;
	}

	public override List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
		
		// healing
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_healing"), LanguageManager.get_key("skill_dialog_over_time", new object[] {attributes.GetAttribute(_main_effect.field).value * _main_effect.value}), SkillDescriptionParameter.ParameterType.Positive));	
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_range_use"), range.ToString(), SkillDescriptionParameter.ParameterType.Netural));
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("skill_dialog_duration"), LanguageManager.get_key("seconds_medium", new object[] {base_class.get_param<object>("_duration")}), SkillDescriptionParameter.ParameterType.Netural));
		return descs;
	}

	public override void fake_use (List<Vector3> targets)
	{
		 base.fake_use (targets);
		 process_skill(null);
	}

}
