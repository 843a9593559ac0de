using System.Collections;
using UnityEngine;

/// <summary>
/// Mobile FAQ and support contact. The support mail carries the user's ids and device, taken when
/// the user is loaded and refreshed with each response that changes the user.
/// </summary>
public class SupportManager : Singleton<SupportManager>
{
	private string _support_text;

	public void init()
	{
		_support_text = socialapi.DORDAVIOSocApi.get_support_text();
	}

	public void reset()
	{
		_support_text = null;
	}

	public void loadNetworkResponce(Hashtable data)
	{
		if (_support_text != null && data.ContainsKey("user")) init();
	}

	public void show_faqs()
	{
		Application.OpenURL(SharedConfig.faq_url);
	}

	public void contact()
	{
		if (_support_text == null) init();
		Application.OpenURL("mailto:" + SharedConfig.support_email + "?subject=" + escape(LanguageManager.get_key("support_email_title"))
			+ "&body=" + escape(_support_text));
	}

	// A mailto link does not read '+' as a space.
	private static string escape(string text)
	{
		return WWW.EscapeURL(text).Replace("+", "%20");
	}
}
