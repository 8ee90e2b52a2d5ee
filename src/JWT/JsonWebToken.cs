using System;

namespace JWT
{
    public static class JsonWebToken
    {
        /// <summary>
        /// Decodes a base64url segment of a token: '-' and '_' stand for '+' and '/', and the
        /// '=' padding is left off.
        /// </summary>
        public static byte[] Base64UrlDecode(string input)
        {
            string output = input.Replace('-', '+').Replace('_', '/');
            switch (output.Length % 4)
            {
                case 0: break;
                case 2: output += "=="; break;
                case 3: output += "="; break;
                default: throw new FormatException("Illegal base64url string!");
            }
            return Convert.FromBase64String(output);
        }
    }
}
