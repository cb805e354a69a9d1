using System;
using System.Security.Cryptography;

namespace PrgMgrAdmin
{
	/// <summary>
	/// Salted password hashes (PBKDF2, Rfc2898DeriveBytes). The same password and salt always
	/// give the same hash; both are Base64 strings.
	/// </summary>
	public static class Password
	{
		private const int SaltSize = 16;
		private const int HashSize = 32;
		private const int Iterations = 10000;

		public static string GenerateSalt()
		{
			byte[] salt = new byte[SaltSize];
			using (var rng = RandomNumberGenerator.Create())
			{
				rng.GetBytes(salt);
			}
			return Convert.ToBase64String(salt);
		}

		public static string GenerateHashedPassword(string pass, string salt)
		{
			using (var kdf = new Rfc2898DeriveBytes(pass, Convert.FromBase64String(salt), Iterations))
			{
				return Convert.ToBase64String(kdf.GetBytes(HashSize));
			}
		}
	}
}
