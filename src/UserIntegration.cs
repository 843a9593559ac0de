/*
 * Holds one linked external account's type and account string, parsed from JSON.
 */
using UnityEngine;
using System.Collections;

public class UserIntegration
{
	public string type;
	public string account;

	public void from_json_data(Hashtable data)
	{
		type = data["type"].ToString();
		account = data["account"].ToString();
	}
}
