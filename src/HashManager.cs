/// <summary>
/// Hashes ids for the analytics events.
/// </summary>
public class HashManager : Singleton<HashManager>
{
	public string CalculateStringMD5Hash(string text)
	{
		return MD5Wrapper.Md5Sum(text);
	}
}
