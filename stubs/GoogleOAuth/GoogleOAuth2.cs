// Stand-in: Google's OAuth2 sign-in for SMTP (the browser consent and the token service). Not
// Google's library and no network: it hands out an access token per client and user, kept in a
// file in the token folder (as the real flow's file data store does) and reused until it expires.
// Compiled into CollectorService (003) by its project file.
using System;
using System.IO;

namespace CollectorService
{
    static class GoogleOAuth2
    {
        static readonly TimeSpan lifetime = TimeSpan.FromHours(1);

        /// <summary>The access token of user for clientId, from folder or newly issued there.</summary>
        public static string GetAccessToken(string clientId, string clientSecret, string user, string folder)
        {
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "token-" + Uri.EscapeDataString(clientId + "-" + user));
            if (File.Exists(file))
            {
                string[] lines = File.ReadAllLines(file);
                DateTime expires;
                if (lines.Length == 2 && DateTime.TryParse(lines[1], null, System.Globalization.DateTimeStyles.RoundtripKind, out expires) && expires > DateTime.UtcNow)
                {
                    return lines[0];
                }
            }
            string token = Convert.ToBase64String(Guid.NewGuid().ToByteArray());
            File.WriteAllLines(file, new[] { token, DateTime.UtcNow.Add(lifetime).ToString("o") });
            return token;
        }
    }
}
