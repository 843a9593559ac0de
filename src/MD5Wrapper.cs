using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// MD5 of a string's UTF-8 bytes as lower-case hex.
/// </summary>
public class MD5Wrapper
{
	public static string Md5Sum(string text)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLower();
	}
}
