/// <summary>
/// The plane drawn over an object while a skill effect lasts, taken from the effects pool.
/// </summary>
public class SkillBuffManager
{
	public static AutoDestroyEffect get_buff_plane(string effect_path, float duration)
	{
		return MonoSingleton<EffectsManager>.Instance.spawn_effect(effect_path, duration);
	}
}
