// Stand-in for the game's server: reads the client's form POST (url-encoded, or multipart with the replay's binary field).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
	public static class Form
	{
		public static Dictionary<string, string> read(HttpListenerRequest request)
		{
			var body = new MemoryStream();
			request.InputStream.CopyTo(body);
			var type = request.ContentType ?? "";
			var text = Encoding.Latin1.GetString(body.ToArray());
			var form = new Dictionary<string, string>();
			if (type.StartsWith("multipart/form-data"))
			{
				var boundary = "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"');
				foreach (var part in text.Split(boundary))
				{
					var head_end = part.IndexOf("\r\n\r\n");
					var name_at = part.IndexOf("name=\"");
					if (head_end < 0 || name_at < 0 || name_at > head_end) continue;
					var name = part.Substring(name_at + 6, part.IndexOf('"', name_at + 6) - name_at - 6);
					var value = part.Substring(head_end + 4);
					if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
					// the replay's bytes stay as they came (one char a byte: Encoding.Latin1.GetBytes gives them back)
					form[name] = name == "binary" ? value : Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(value));
				}
			}
			else
				foreach (var pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
				{
					var eq = pair.IndexOf('=');
					var key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
					form[key] = eq < 0 ? "" : WebUtility.UrlDecode(Encoding.UTF8.GetString(Encoding.Latin1.GetBytes(pair.Substring(eq + 1))));
				}
			return form;
		}
	}
}
