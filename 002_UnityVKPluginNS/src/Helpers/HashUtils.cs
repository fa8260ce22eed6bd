using System.Security.Cryptography;
using System.Text;

public static class HashUtils
{
	/// <summary>
	/// Lower-case hex MD5 of the UTF-8 bytes.
	/// </summary>
	public static string MD5Hash(string input)
	{
		using (MD5 md5 = MD5.Create())
		{
			byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(input ?? string.Empty));
			var sb = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++) sb.Append(hash[i].ToString("x2"));
			return sb.ToString();
		}
	}
}
