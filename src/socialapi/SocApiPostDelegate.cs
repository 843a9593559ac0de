/*
 * socialapi callback signature that reports a bool, saved.
 */
namespace socialapi {
	public delegate void SocApiPostDelegate(bool saved);
}
