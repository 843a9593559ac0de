/// <summary>
/// Old names of the SocApiUser flags.
/// </summary>
public static class SocialAPIFlags
{
	public const int FlagGifted = socialapi.SocApiUser.FLAG_GIFTED;
}
