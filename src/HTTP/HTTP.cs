/*
 * Holds small shared types for the HTTP code: a cookie access description (domain, path, secure
 * and script-access flags), a status record for a disk-cache lookup tied to a request, and an
 * exception type that carries only a message.
 */
using System;
using System.Net;
using System.Net.Sockets;
using HTTP;

namespace HTTP
{    
	public class CookieAccessInfo
	{
		public string domain;
		public string path;
		public bool secure;
		/// <summary>
		/// Stays true unless the four-argument constructor or a copied cookie sets it.
		/// </summary>
		public bool scriptAccessible = true;

		public CookieAccessInfo(string domain, string path)
		{
			this.domain = domain;
			this.path = path;
		}
		public CookieAccessInfo(string domain, string path, bool secure)
		{
			this.domain = domain;
			this.path = path;
			this.secure = secure;
		}
		public CookieAccessInfo(string domain, string path, bool secure, bool scriptAccessible)
		{
			this.domain = domain;
			this.path = path;
			this.secure = secure;
			this.scriptAccessible = scriptAccessible;
		}
		/// <summary>
		/// Copies all four access fields from an existing cookie.
		/// </summary>
		public CookieAccessInfo(Cookie cookie)
		{
			domain = cookie.domain;
			path = cookie.path;
			secure = cookie.secure;
			scriptAccessible = cookie.scriptAccessible;
		}
	}

	public class DiskCacheOperation
	{
		public bool isDone = false;
		public bool fromCache = false;
		public Request request;
	}

	public class HTTPException : Exception
	{
		public HTTPException( string message ) : base( message )
		{}
	}
}
