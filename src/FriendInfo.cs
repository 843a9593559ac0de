/// <summary>
/// Friend flags beyond the SocApiUser.FLAG_* bits.
/// </summary>
public class FriendInfo
{
	public enum FriendFlag
	{
		// The friend helps in a PvE level.
		PVE = 8
	}
}
