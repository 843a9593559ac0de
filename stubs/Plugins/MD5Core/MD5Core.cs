// Stand-in for the MD5Core library (its ABCDStruct is in src/): MD5 over System.Security.Cryptography.
using System;
using System.Security.Cryptography;

public static class MD5Core
{
	// Upper-case hex digest.
	public static string GetHashString(byte[] input)
	{
		return Convert.ToHexString(MD5.HashData(input));
	}
}
