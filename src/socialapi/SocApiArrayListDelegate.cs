/*
 * socialapi callback signature that receives an untyped ArrayList.
 */
using System.Collections;

namespace socialapi {
	public delegate void SocApiArrayListDelegate(ArrayList data);
}
