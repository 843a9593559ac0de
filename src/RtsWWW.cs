/*
 * Wraps Unity's WWW downloads behind IHTTPRequest, covering plain GET or form POST requests and
 * asset bundles, with a stall timeout and gzip handling. The timer restarts whenever progress
 * changes, so a timeout fires only after _lifetime seconds without progress, and it is checked
 * only when isDone is polled. Responses that begin with the gzip magic bytes are unpacked by bytes
 * and text. LoadBundle chooses a raw download or the versioned bundle cache from the request's
 * bundle type, and SaveBinaryBundle writes a finished raw download to disk.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;

public class RtsWWW : IHTTPRequest {
  WWW _www;
  double _time_out;
  bool _timed_out;
  DateTime _start_time;
  float _progress;
  double _lifetime;
  public bool useGzip = true;
  AssetRequest _request;

  public RtsWWW() {
    // The lifetime is 15 seconds while DataParser is not yet ready, and the shared connection
    // timeout otherwise. The lifetime setter can change it later.
    _lifetime = !DataParser.Instance.ready ? 15.0f : SharedConfig.connection_time_out;
  }

  public void connect(string url) {
    _start_time = DateTime.UtcNow;
    if (useGzip) {
      var headers = new Hashtable();
      // Asks the server for compressed bodies, which bytes and text unpack when they are gzip.
      headers.Add("Accept-Encoding","gzip,deflate");
      _www = new WWW(url, null, headers);
    } else {
      _www = new WWW(url);
    }
    _time_out = 0.0;
    _timed_out = false;
  }

  public void connect(string url, WWWForm form) {
    _start_time = DateTime.UtcNow;
    if(useGzip) {
      var headers = form.headers;
      headers.Add("Accept-Encoding","gzip,deflate");
      _www = new WWW(url,form.data, headers);
    } else {
      _www = new WWW(url,form);
    }
    _time_out = 0.0;
    _timed_out = false;
  }

  public void connect(string url, Hashtable prms) {

  }

  public void LoadBundle(AssetRequest request) {
    _request         = request;
    switch (request.bundle_info.Type) {
      case BundleInfo.BUNDLE_TYPE.BINARY:
        connect(request.GetUrl());
        break;
      case BundleInfo.BUNDLE_TYPE.BUNDLE:
        LoadFromCacheOrDownload(request.GetUrl(),request.bundle_info.Version);
        break;
    }
  }

  public void LoadFromCacheOrDownload(string url, int version) {
    _start_time                              = DateTime.UtcNow;
    // Unity returns the cached bundle when this url and version are already cached, and downloads
    // it otherwise.
    _www                                     = WWW.LoadFromCacheOrDownload(url,version);
    _time_out                                = 0.0;
    _timed_out                               = false;
    _progress                                = 0f;
  }

  public float progress {
    get { return _www == null ? 1.0f : _www.progress; }
  }

  public AssetBundle assetBundle {
    get { return _www == null ? null : _www.assetBundle; }
  }

  public void Dispose() {
    if(_www != null) {
      try {
        _www.Dispose ();
      } catch(Exception) { }
    }
  }

  public bool isDone 
  {
    get {
      // Before any connect this returns false, because _timed_out starts false.
      if(_www == null || _timed_out) return _timed_out;
      bool _is_done                              = _www.isDone;
      if (_is_done || _timed_out) return true;
      // Any change in progress restarts the timer. With a 15-second lifetime, for example, a
      // download that advances every 10 seconds never times out.
      if(_progress != _www.progress) {
        _progress = _www.progress;
        _start_time = DateTime.UtcNow;
        return false;
      }
      _time_out = (DateTime.UtcNow - _start_time).TotalSeconds;
      if (_time_out >= _lifetime) {
        _timed_out = true;
        return true;
      }
      return _is_done;
    }
  }

  public string error {
    get {
      if (_timed_out) return "Timeout error";
      if (_www == null)  return string.Empty;
      string err;
      try {
        err = _www.error;
      } catch(System.Exception e) {
        err = e.ToString();
      }

      return err;
    }
  }

  public bool isTimeout() {
    return _timed_out;
  }

  public void resetTimeout() {
    _timed_out = false;
    _start_time = DateTime.UtcNow;
  }

  byte[] compressdBytes {
    get {
      if (_timed_out || _www == null) return null;
      return _www.bytes;
    }
  }

  public byte[] bytes {
    get {
      if (_timed_out || _www == null) return null;
      // isGZIP reads the raw bytes, which are then unpacked. A body that does not begin with 0x1f
      // 0x8b is returned unchanged.
      if(isGZIP) {
        byte[] retval = Ionic.Zlib.GZipStream.UncompressBuffer(compressdBytes);
        return retval;
      } else {
        return _www.bytes;
      }
    }
  }

  public bool isGZIP 
  {
    get {
      byte[] data = compressdBytes;
      // 0x1f 0x8b are the two gzip header bytes, and the length test also requires at least three
      // bytes.
      if(data != null && data.Length > 2 && data[0] == 0x1f && data[1] == 0x8b) return true;
      return false;
    }
  }

  public string text {
    get {
      if (_timed_out || _www == null) return string.Empty;
      if (isGZIP) {
        // The unpacked body is decoded as UTF-8.
        return System.Text.Encoding.UTF8.GetString(bytes);
      } else {
        return _www.text;
      }
    }
  }

  public string url {
    get {
      if (_www == null) return string.Empty;
      return _www.url;
    }
  }


  public double lifetime {
    get {
      return _lifetime;
    }
    set {
      _lifetime = value;
    }
  }

  public void SaveBinaryBundle() {
    if(_request.bundle_info.Type != BundleInfo.BUNDLE_TYPE.BINARY) return;
    if(!isDone || !string.IsNullOrEmpty (_www.error)) {
      Debug.LogWarning("Can't save binary bundle. WWW is nul or loaded with error");
      return;
    }

    // The file is written to the path the request gives, and its folder is created first if
    // needed.
    var save_path = _request.get_save_path();
    string dir = Path.GetDirectoryName(save_path);
    if(!Directory.Exists(dir)) Directory.CreateDirectory(dir);
    File.WriteAllBytes(save_path,_www.bytes);
  }

  public void Unload(bool unloadAllObjects) {
    if(assetBundle != null) {
      assetBundle.Unload(unloadAllObjects);
    }
  }

  public void terminate() {
    Unload(true);
    Dispose();
  }

} // RtsWWW
