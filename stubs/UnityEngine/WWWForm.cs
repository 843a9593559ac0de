// Stand-in for the engine (UnityEngine): WWWForm (url-encoded form, multipart once binary data is added).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		readonly List<string> names = new List<string>(), files = new List<string>();
		readonly List<byte[]> values = new List<byte[]>();
		readonly string boundary = System.Guid.NewGuid().ToString("N");
		bool multipart;

		public void AddField(string fieldName, string value)
		{
			names.Add(fieldName);
			values.Add(Encoding.UTF8.GetBytes(value ?? ""));
			files.Add(null);
		}

		public void AddBinaryData(string fieldName, byte[] contents, string fileName)
		{
			names.Add(fieldName);
			values.Add(contents ?? new byte[0]);
			files.Add(fileName ?? "file.dat");
			multipart = true;
		}

		public Hashtable headers
		{
			get
			{
				Hashtable h = new Hashtable();
				h["Content-Type"] = multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded";
				return h;
			}
		}

		public byte[] data
		{
			get
			{
				MemoryStream s = new MemoryStream();
				for (int i = 0; i < names.Count; i++) {
					if (!multipart) {
						Write(s, (i > 0 ? "&" : "") + WWW.EscapeURL(names[i]) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(values[i])));
						continue;
					}
					Write(s, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + names[i] + "\"");
					Write(s, files[i] == null ? "\r\nContent-Type: text/plain; charset=utf-8\r\n\r\n"
						: "; filename=\"" + files[i] + "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
					s.Write(values[i], 0, values[i].Length);
					Write(s, "\r\n");
				}
				if (multipart) Write(s, "--" + boundary + "--\r\n");
				return s.ToArray();
			}
		}

		static void Write(MemoryStream s, string text)
		{
			byte[] b = Encoding.UTF8.GetBytes(text);
			s.Write(b, 0, b.Length);
		}
	}
}
