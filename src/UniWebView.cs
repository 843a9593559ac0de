using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

/// <summary>
/// UniWebView helper. Wrap native attributes into c#. Generally not used unless you mean to extend UniWebView itself.
/// </summary>
public class UniWebViewHelper {
  /// <summary>
  /// Obsolete attribute which is only used by legacy iPhone 4. Not recommended to use anymore.
  /// </summary>
  [Obsolete("RunningOnRetinaIOS() is deprecated in ver1.7.0. Use ScreenHeight() and ScreenWidth() and set inset based on that instead.", true)]
  public static bool RunningOnRetinaIOS() {
    // The Obsolete attribute's error flag is true, so any call fails to compile and this body
    // never runs.
    return false;
  }

  /// <summary>
  /// Same to Screen.height.
  /// </summary>
  /// <value>The height of the screen.</value>
  public static int screenHeight {
    get {
      return Screen.height;
    }
  }

  /// <summary>
  /// Same to Screen.width.
  /// </summary>
  /// <value>The width of the screen.</value>
  public static int screenWidth {
    get {
      return Screen.width;
    }
  }
}

/// <summary>
/// Descripbe insets information.
/// </summary>
[Serializable]
public class UniWebViewEdgeInsets {
  // Properties
  public int top;
  public int left;
  public int bottom;
  public int right;
  
  public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) {
    this.top = aTop;
    this.left = aLeft;
    this.bottom = aBottom;
    this.right = aRight;
  }

  public override int GetHashCode() {
    // Hashes the sum of the edges, so (1,0,0,0) and (0,1,0,0) collide. It stays consistent with
    // Equals because equal insets have equal sums.
    return (top + left + bottom + right).GetHashCode();
  }

  public override bool Equals(object obj) {
    if (obj == null || GetType() != obj.GetType()) {
      return false;
    }

    UniWebViewEdgeInsets insets = (UniWebViewEdgeInsets)obj;
    return top == insets.top && left == insets.left && bottom == insets.bottom && right == insets.right;
  }

  public static bool operator== (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
    return ReferenceEquals(inset1, null) ? ReferenceEquals(inset2, null) : inset1.Equals(inset2);
  }

  public static bool operator!= (UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2) {
    return !(inset1 == inset2);
  }
}

/// <summary>
/// Describes a message of web channel. Since 1.7.0, iOS does not support any calling message anymore.
/// </summary>
public struct UniWebViewMessage {
  // Properties

  // Raw message passed. [ufo://show_color?from=javascript&color=ff0000] for example.
  public string rawMessage { get; private set; }

  // Scheme part of the message. In previous example it would be "ufo".
  public string scheme { get; private set; }

  // Path part of the message. In previou example it would be "show_color".
  public string path { get; private set; }

  // Arguments of the message, in previous example it would be a dictionary of from:javascript and color:ff0000.
  public Dictionary<string, string> args { get; private set; }

  // Public methods.
  public UniWebViewMessage(string rawMessage) : this() {
    this.rawMessage = rawMessage;

    string[] splittedMessage = rawMessage.Split(new string[]{"://"}, StringSplitOptions.None);
    // Without "://" the scheme, path and args stay null and only an error is logged.
    if (splittedMessage.Length >= 2) {
      scheme = splittedMessage[0];
      
      // Cause we have already check the length, so it won't break here.
      string rawPath = string.Empty;
      for (int i = 1; i < splittedMessage.Length; i++) {
        rawPath += splittedMessage[i];
      }

      string[] splittedPath = rawPath.Split(new char[1]{'?'});
      path = splittedPath[0];

      args = new Dictionary<string, string>();

      if (splittedPath.Length > 1) {
        // Only the text between the first and second '?' is parsed; "p?x=1?y=2" yields only x.
        string rawArgs = splittedPath[1];
        string[] splittedArgs = rawArgs.Split(new char[1]{'&'});

        foreach (string argPair in splittedArgs) {
          string[] splittedArg = argPair.Split(new char[1]{'='});
                  
          // Pairs without '=' are skipped, and "a=b=c" keeps only "b". A repeated key keeps its
          // last value. Only values are unescaped, not keys.
          if (splittedArg.Length > 1) {
            args[splittedArg[0]] = WWW.UnEscapeURL(splittedArg[1]);
          }
        }
      }
      
    } else {
      Debug.LogError("Bad url scheme. Can not be parsed to UniWebViewMessage: " + rawMessage);
    }
  }
}
