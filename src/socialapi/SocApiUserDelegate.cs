/*
 * socialapi callback signature that receives one SocApiUser.
 */
namespace socialapi {
	public delegate void SocApiUserDelegate(SocApiUser user);
}
