// Short random codes for the lobby and relay stand-ins (lobby codes, relay join codes).
using System;

namespace StandIn
{
    internal static class Codes
    {
        private static readonly Random random = new Random();

        /// <summary>Six letters and digits, none that is taken yet.</summary>
        internal static string New(Predicate<string> taken)
        {
            const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
            string code;
            do
            {
                char[] chars = new char[6];
                for (int i = 0; i < chars.Length; i++)
                {
                    chars[i] = letters[random.Next(letters.Length)];
                }
                code = new string(chars);
            }
            while (taken(code));
            return code;
        }
    }
}
