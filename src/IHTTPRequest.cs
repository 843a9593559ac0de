/*
 * Delegates for load completion and for bundle load success or failure, and an HTTP request
 * interface. The request connects with a Hashtable or a form, reports isDone with error, text and
 * bytes, and can be terminated.
 */
using System.Collections;
using System;
using UnityEngine;

public delegate void OnLoadCompleted(string url, string response, bool is_successful);
public delegate void OnBudleLoadDelegate(UnityEngine.Object data);
public delegate void OnMultiBundleLoadDelegate(UnityEngine.Object[] data);
public delegate void OnBundleLoadFailed(string error, string bundle_name);

public interface IHTTPRequest
{
   void connect(string url, Hashtable prms);
   void connect(string url, WWWForm prms);
 
   bool isDone{get;} 
   string error{get;} 
   string text{get;} 
   byte[] bytes{get;} 

   void terminate();
};
