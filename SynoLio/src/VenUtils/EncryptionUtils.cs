using System.IO;
using System.Security.Cryptography;

namespace VenUtils
{
    /// <summary>
    /// Reads files that were encrypted with AES.
    /// </summary>
    public static class EncryptionUtils
    {
        /// <summary>
        /// Decrypts the whole file with AES (CBC, PKCS7 padding) using the key and IV the caller
        /// passes, and returns the plain bytes as a memory stream positioned at its start.
        /// </summary>
        public static Stream DecryptFile(string filePath, byte[] key, byte[] iv)
        {
            var result = new MemoryStream();
            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
                using (FileStream input = File.OpenRead(filePath))
                using (var cryptoStream = new CryptoStream(input, decryptor, CryptoStreamMode.Read))
                {
                    cryptoStream.CopyTo(result);
                }
            }
            result.Position = 0;
            return result;
        }
    }
}
