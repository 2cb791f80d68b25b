using System.Security.Cryptography;
using System.Text;

namespace Core.Utils
{
	public static class StringExtensions
	{
		/// <summary>
		/// MD5 of the UTF-8 bytes as lowercase hex.
		/// </summary>
		public static string CalculateMD5Hash(this string s)
		{
			byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(s));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			for (int i = 0; i < hash.Length; i++)
			{
				sb.Append(hash[i].ToString("x2"));
			}
			return sb.ToString();
		}
	}
}
