/*
 * Wraps an HTTP.Request POST behind IHTTPRequest and adds a timeout measured from the call to
 * connect. The timeout takes effect only when isDone is polled. Once
 * SharedConfig.connection_time_out passes, the request is dropped, error reports "Timeout error",
 * and bytes, text and url return empty values.
 */
using UnityEngine;
using System;
using System.Collections;

public class RtsRequest : IHTTPRequest {
  HTTP.Request _r;
  double _time_out;
  bool _timed_out;
  DateTime _start_time;

  public RtsRequest() {
  }

  public void connect(string url, WWWForm form) {
    _start_time = DateTime.UtcNow;
    _r = new HTTP.Request("post", url, form);
    _r.Send();
    _time_out = 0.0;
    _timed_out = false;
  }

  public void connect(string url, Hashtable prms) {
    _start_time = DateTime.UtcNow;
    _r = new HTTP.Request("post", url, prms);
    _r.Send();
    _time_out = 0.0;
    _timed_out = false;
  }

  public bool isDone {
    get {
      // Before connect, or after a timeout has cleared _r, the request reports done.
      if (_r == null) return true;
      bool _is_done = _r.isDone;
      if (_is_done || _timed_out) return true;
      _time_out = (DateTime.UtcNow - _start_time).TotalSeconds;
      if (_time_out >= SharedConfig.connection_time_out) {
        _r = null;
        _timed_out = true;
        return true;
      }
      return _is_done;
    }
  }

  public string error {
    get {
      if (_timed_out) return "Timeout error";
      if (_r == null) return string.Empty;
      // Appends the stack trace to the exception text, and an empty string means no error.
      return _r.exception != null ? _r.exception.ToString() + _r.exception.StackTrace : string.Empty;
    }
  }

  public byte[] bytes {
    get {
      if (_timed_out || _r == null) return null;
      return _r.bytes;
    }
  }

  public string text {
    get {
      if (_timed_out || _r == null) return string.Empty;
      return _r.response.Text;
    }
  }

  public string url {
    get {
      if (_timed_out || _r == null) return string.Empty;
      return _r.uri.AbsoluteUri;
    }
  }

  public void terminate() {
    throw new NotImplementedException("Terminate is not implemented!");
  }
} // RtsRequest
