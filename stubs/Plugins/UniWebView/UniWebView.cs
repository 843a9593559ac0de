// Stand-in for the UniWebView plug-in (its helpers are in src/UniWebView.cs): there is no web view, so every load fails through OnLoadComplete.
using System;
using System.Collections;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public event Action<UniWebView, bool, string> OnLoadComplete;
	public event Func<UniWebView, bool> OnWebViewShouldClose;

	public bool autoShowWhenLoadComplete;
	public bool backButtonEnable = true;
	public string currentUrl { get; private set; }

	public void Load(string url)
	{
		currentUrl = url;
		StopAllCoroutines();
		StartCoroutine(FailLoad());
	}

	IEnumerator FailLoad()
	{
		yield return null;
		if (OnLoadComplete != null) OnLoadComplete(this, false, "No web view here");
	}

	public void Stop() { StopAllCoroutines(); }

	public void Show() { }

	public void Hide() { }

	public void CleanCache() { }

	public void CleanCookie(string key = null) { }
}
