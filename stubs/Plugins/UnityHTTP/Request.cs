// Stand-in for UnityHTTP (namespace HTTP; its cookie jar is src/HTTP/HTTP.cs): Cookie, Request and Response, sent through the engine's WWW.
using System;
using System.Collections;
using System.Text;
using UnityEngine;

namespace HTTP
{
	public class Cookie
	{
		public string domain, path;
		public bool secure;
		public bool scriptAccessible = true;
	}

	public class Response
	{
		public byte[] bytes;

		public string Text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }
	}

	public class Request
	{
		public Uri uri;
		public byte[] bytes;
		public Response response;
		public Exception exception;
		Hashtable headers = new Hashtable();
		WWW www;

		public Request(string method, string uri, WWWForm form)
		{
			this.uri = new Uri(uri);
			bytes = form.data;
			foreach (DictionaryEntry e in form.headers) headers[e.Key] = e.Value;
		}

		// The table is sent as a JSON body; the method is always POST, as the callers use it.
		public Request(string method, string uri, Hashtable data)
		{
			this.uri = new Uri(uri);
			bytes = Encoding.UTF8.GetBytes(data.toJson());
			headers["Content-Type"] = "application/json";
		}

		public void Send()
		{
			www = new WWW(uri.AbsoluteUri, bytes, headers);
		}

		public bool isDone
		{
			get
			{
				if (www == null || !www.isDone) return false;
				if (response == null)
				{
					response = new Response { bytes = www.bytes };
					if (!string.IsNullOrEmpty(www.error)) exception = new Exception(www.error);
				}
				return true;
			}
		}
	}
}
