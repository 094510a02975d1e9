using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WebPMS.Config;

namespace SyvoRa.Classes
{
    public static class AES
    {
        /// <summary>
        /// AES with the Base64 key of the AES_KEY setting; the output is the IV followed by the
        /// cipher text, in Base64.
        /// </summary>
        public static string Encrypt(string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Convert.FromBase64String(ConfigHandler.GetConfigValue("AES_KEY"));
                using (var encryptor = aes.CreateEncryptor())
                {
                    var plain = Encoding.UTF8.GetBytes(text);
                    return Convert.ToBase64String(aes.IV.Concat(encryptor.TransformFinalBlock(plain, 0, plain.Length)).ToArray());
                }
            }
        }
    }
}
