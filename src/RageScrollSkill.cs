/// <summary>
/// Aura skill that plays the "rage" sound.
/// </summary>
public class RageScrollSkill : AuraSkill
{
	public override void init()
	{
		// soundName is set before base.init runs.
		soundName = "rage";
		base.init();
	}
}
