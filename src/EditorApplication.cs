/*
 * Exposes a static isPlaying flag that starts as true.
 */
using UnityEngine;

public static class EditorApplication
{
	public static bool isPlaying = true;
}
