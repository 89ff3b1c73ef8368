using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EncryptionInnerCore
{
    /// <summary>
    /// AES (CBC, PKCS7) over the Base64 key and IV from CryptoKeyGeneratorClass. A wrong key throws
    /// a CryptographicException when the padding does not check out.
    /// </summary>
    public class CryptoWrapperClass
    {
        public byte[] EncryptByte(string pKey, byte[] pData, string pIV)
        {
            using (Aes aes = CreateAes(pKey, pIV))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                return encryptor.TransformFinalBlock(pData, 0, pData.Length);
            }
        }

        /// <summary>
        /// Decrypts a file that holds what EncryptByte returned.
        /// </summary>
        public byte[] DecryptFileMemory(string pKey, string pFilePath, string pIV)
        {
            return DecryptByte(pKey, File.ReadAllBytes(pFilePath), pIV);
        }

        /// <summary>
        /// Decrypts the source file into the destination file; the destination is written only
        /// when decryption succeeds.
        /// </summary>
        public void DecryptFile(string pKey, string pSource, string pDestination, string pIV)
        {
            File.WriteAllBytes(pDestination, DecryptFileMemory(pKey, pSource, pIV));
        }

        /// <summary>
        /// Decrypts Base64 text made from EncryptByte's output and returns it as UTF-8 text.
        /// </summary>
        public string DecryptString(string pKey, string pText, string pIV)
        {
            return Encoding.UTF8.GetString(DecryptByte(pKey, Convert.FromBase64String(pText), pIV));
        }

        private byte[] DecryptByte(string pKey, byte[] pData, string pIV)
        {
            using (Aes aes = CreateAes(pKey, pIV))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                return decryptor.TransformFinalBlock(pData, 0, pData.Length);
            }
        }

        private static Aes CreateAes(string pKey, string pIV)
        {
            Aes aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Convert.FromBase64String(pKey);
            aes.IV = Convert.FromBase64String(pIV);
            return aes;
        }
    }
}
