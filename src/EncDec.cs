using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DalviVik
{
    /// <summary>
    /// Password-based AES. Key and IV come from the password alone (fixed salt), so the same
    /// text and password always give the same Base64 output. Decrypt throws on text it cannot
    /// decrypt.
    /// </summary>
    public class EncDec
    {
        private static readonly byte[] salt = Encoding.ASCII.GetBytes("DalviVik.EncDec");

        public string Encrypt(string plain, string key)
        {
            return Convert.ToBase64String(Run(Encoding.UTF8.GetBytes(plain), key, true));
        }

        public string Decrypt(string cipher, string key)
        {
            return Encoding.UTF8.GetString(Run(Convert.FromBase64String(cipher), key, false));
        }

        private static byte[] Run(byte[] data, string key, bool encrypt)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(key, salt, 1000))
            using (Aes aes = Aes.Create())
            {
                aes.Key = kdf.GetBytes(32);
                aes.IV = kdf.GetBytes(16);
                ICryptoTransform t = encrypt ? aes.CreateEncryptor() : aes.CreateDecryptor();
                using (MemoryStream ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, t, CryptoStreamMode.Write))
                    {
                        cs.Write(data, 0, data.Length);
                    }
                    return ms.ToArray();
                }
            }
        }
    }
}
