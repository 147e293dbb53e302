// Stands in for the Prime31 plug-ins' MiniMD5Extensions: the MD5 of a string as lowercase hex.
using System.Security.Cryptography;
using System.Text;

public static class MiniMD5Extensions
{
	public static string toMD5(this string input)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
		StringBuilder hex = new StringBuilder(hash.Length * 2);
		foreach (byte b in hash)
		{
			hex.Append(b.ToString("x2"));
		}
		return hex.ToString();
	}
}
