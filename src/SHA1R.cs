using System.Text;

public class SHA1R {
	/// <summary>
	/// Lowercase hex of the SHA-1 digest of the text's UTF-8 bytes.
	/// </summary>
	public static string Hash(string text) {
		byte[] bytes = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(text));
		return System.Convert.ToHexString(bytes).ToLowerInvariant();
	}
}
