/*
 * Builds a hash string from a key and a text; the backend requests send it as enc_type. Every key
 * character is hashed together with either the text's hash or the salt's hash, alternating between
 * the two. The joined results and the text hash are then hashed once more.
 */
using UnityEngine;
using System.Collections.Generic;

public class Crypt {
	
	private const string _salt = "SALT_PLACEHOLDER";
	private const string _pad = "PAD_PLACEHOLDER";


	public static string encrypt(string random_key, string random_code)
	{
		List<string> coded = new List<string>();

		if(random_key.Length > 0)
		{
			int random_len = random_key.Length;
			string enc_salt 		= MD5.Hash(SHA1R.Hash(_salt));
			string random_code_hash 	= MD5.Hash(SHA1R.Hash(MD5.Hash(random_code)));
			
			Debug.Log("ENCRYPT PASSED_R_CODE: "+random_code);
			Debug.Log("ENCRYPT STR_LEN: "+random_len);
			Debug.Log("ENCRYPT END_RANDOM_CODE: "+random_code_hash);
			
			int x;
			int y = 0;
			
			for(x=0; x < random_len; x++)
			{
				y++;
				
				// For key "abc", a and c take the text-hash branch and b takes the salt branch.
				if(y == 2)
				{
					//2nd
					coded.Add(SHA1R.Hash(MD5.Hash((char)random_key[x]+enc_salt)));
					y = 0;
				}else{
					//1st
					coded.Add(SHA1R.Hash(MD5.Hash((char)random_key[x]+random_code_hash)));
				}
			}
			
			
			return SHA1R.Hash(string.Join(_pad, coded.ToArray())+random_code_hash);
		}
		
		return string.Empty;
	}
}
