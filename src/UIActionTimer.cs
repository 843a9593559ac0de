/*
 * Shows a duration as eight digit sprites, two each for days, hours, minutes and seconds.
 */
using UnityEngine;
using System;

public class UIActionTimer : MonoBehaviour
{
  public UISprite d1,
    d2,
    h1,
    h2,
    m1,
    m2,
    s1,
    s2;

  /// <summary>
  /// Resets the display to all zeros each time the timer is enabled.
  /// </summary>
  void OnEnable() {
    seconds = 0;
  }

  /// <summary>
  /// Write-only. Each two-digit string gives one sprite name per digit. For example, 90061 seconds
  /// is 1 day, 1 hour, 1 minute and 1 second, so each pair shows "0" and "1".
  /// </summary>
  public int seconds {
    set {
      var ts = TimeSpan.FromSeconds(value);
      var dayStr = ts.Days.ToString("00"); 
      d1.spriteName = dayStr.Substring(0, 1);
      d2.spriteName = dayStr.Substring(1, 1);
      var hourStr = ts.Hours.ToString("00");
      h1.spriteName = hourStr.Substring(0, 1);
      h2.spriteName = hourStr.Substring(1, 1);
      var minuteStr = ts.Minutes.ToString("00");
      m1.spriteName = minuteStr.Substring(0, 1);
      m2.spriteName = minuteStr.Substring(1, 1);
      var secondStr = ts.Seconds.ToString("00");
      s1.spriteName = secondStr.Substring(0, 1);
      s2.spriteName = secondStr.Substring(1, 1);
    }
  }
}
