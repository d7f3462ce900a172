using System.Text;

public class MD5 {
	/// <summary>
	/// Lowercase hex of the MD5 digest of the text's UTF-8 bytes.
	/// </summary>
	public static string Hash(string text) {
		byte[] bytes = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
		return System.Convert.ToHexString(bytes).ToLowerInvariant();
	}
}
