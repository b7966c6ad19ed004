/*
 * Hashes a string with MD5 over its UTF-16 bytes and returns the digest as hex text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace PresenterAPI.WebServices.Helpers
{
    public class Security
    {
        public static string StringHash(string str)
        {
            Encoding enc = new UnicodeEncoding();
            byte[] vbBuffer;

            HashAlgorithm md5 = (HashAlgorithm)CryptoConfig.CreateFromName("MD5");

            vbBuffer = enc.GetBytes(str);
            byte[] bytHash = md5.ComputeHash(vbBuffer);

            // Sixteen digest bytes become 47 uppercase characters, two hex digits per byte joined
            // by hyphens.
            return BitConverter.ToString(bytHash);
        }
    }
}
