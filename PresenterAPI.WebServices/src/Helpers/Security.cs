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

            HashAlgorithm sha = (HashAlgorithm)CryptoConfig.CreateFromName("MD5");

            vbBuffer = enc.GetBytes(str);
            byte[] bytHash = sha.ComputeHash(vbBuffer);

            return BitConverter.ToString(bytHash);
        }
    }
}
