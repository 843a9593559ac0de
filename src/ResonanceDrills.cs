/*
 * Instant skill with a one-row description that shows the main effect value as a multiplier, e.g.
 * 2 gives "x2".
 */
using System.Collections.Generic;

public class ResonanceDrills : InstantSkill
{	
	public override List<SkillDescriptionParameter> get_skill_description()
	{
		List<SkillDescriptionParameter> descs = new List<SkillDescriptionParameter>();
		
		// strike power
		descs.Add(new SkillDescriptionParameter(LanguageManager.get_key("resonance_drills_help"), "x"+_main_effect.value.ToString(), SkillDescriptionParameter.ParameterType.Positive));
		
		return descs;
	}
}
