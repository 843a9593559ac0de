/*
 * socialapi callback signature that receives a List of SocApiUser.
 */
using System.Collections.Generic;

namespace socialapi {
	public delegate void SocApiUserListDelegate(List<SocApiUser> users);
}
