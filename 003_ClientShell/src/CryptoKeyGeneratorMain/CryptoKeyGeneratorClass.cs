using System;
using System.Security.Cryptography;
using System.Text;

namespace CryptoKeyGeneratorMain
{
    /// <summary>
    /// Derives the key and IV from the student, MAC and CPU IDs. The same three inputs always give
    /// the same pair.
    /// </summary>
    public class CryptoKeyGeneratorClass
    {
        /// <summary>
        /// Returns { key, iv } as Base64 strings: a SHA-256 of the three inputs (an AES-256 key)
        /// and an MD5 of them (a 16-byte IV).
        /// </summary>
        public string[] KeyGenerator(string pStudentID, string pMACID, string pCPUID)
        {
            // The separator keeps ("ab", "c") and ("a", "bc") apart.
            byte[] input = Encoding.UTF8.GetBytes(pStudentID + "|" + pMACID + "|" + pCPUID);
            using (SHA256 sha = SHA256.Create())
            using (MD5 md5 = MD5.Create())
            {
                return new string[] { Convert.ToBase64String(sha.ComputeHash(input)), Convert.ToBase64String(md5.ComputeHash(input)) };
            }
        }
    }
}
