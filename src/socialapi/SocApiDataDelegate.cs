/*
 * socialapi callback signature that receives one value typed object.
 */
namespace socialapi {
	public delegate void SocApiDataDelegate(object data);
}
