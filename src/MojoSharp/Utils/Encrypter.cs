using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace MojoSharp.Utils
{
    /// <summary>
    /// Reads and writes AES-encrypted text files using a fixed key and IV taken from the UTF-8
    /// bytes of the two constants.
    /// </summary>
    public class Encrypter
    {

        /// <summary>
        /// UTF-8 of 32 ASCII characters gives a 32-byte key, which AES accepts as a 256-bit key.
        /// </summary>
        private const string key_seed = "PLACEHOLDER_KEY_0123456789ABCDEF"; // Must be 32 chars
        /// <summary>
        /// The IV must be 16 bytes to match the AES block size.
        /// </summary>
        private const string IV_seed = "PLACEHOLDER_IV00"; // Must be 16 chars

        public static void CreateEncryptedFile(string text, string filePath)
        {
            File.WriteAllBytes(filePath,
                EncryptString(text, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed))
                );
        }

        public static string ReadEncryptedFile(string filePath)
        {
            return Decrypt(File.ReadAllBytes(filePath), Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
        }

        private static byte[] EncryptString(string text, byte[] Key, byte[] IV)
        {
            byte[] encrypted;
            // Create a new AesManaged.    
            using (AesManaged aes = new AesManaged())
            {
                // Create encryptor    
                aes.Key = Key;
                aes.IV = IV;
                ICryptoTransform encryptor = aes.CreateEncryptor(aes.Key, aes.IV);
                // Create MemoryStream    
                using (MemoryStream ms = new MemoryStream())
                {
                    // Create crypto stream using the CryptoStream class. This class is the key to encryption    
                    // and encrypts and decrypts data from any given stream. In this case, we will pass a memory stream    
                    // to encrypt    
                    using (CryptoStream cs = new CryptoStream(ms, encryptor, CryptoStreamMode.Write))
                    {
                        // Create StreamWriter and write data to a stream    
                        using (StreamWriter sw = new StreamWriter(cs))
                            sw.Write(text);
                        // Read only after the StreamWriter is disposed, which flushes it and
                        // closes the crypto stream so the final padded block is written to the
                        // memory stream.
                        encrypted = ms.ToArray();
                    }
                }
            }
            // Return encrypted data    
            return encrypted;
        }

        /// <summary>
        /// Throws a CryptographicException if the bytes were not produced with the same key and IV
        /// or are truncated.
        /// </summary>
        private static string Decrypt(byte[] text, byte[] Key, byte[] IV)
        {
            string plaintext = null;
            // Create AesManaged    
            using (AesManaged aes = new AesManaged())
            {
                // Create a decryptor    
                aes.Key = Key;
                aes.IV = IV;
                ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, aes.IV);
                // Create the streams used for decryption.    
                using (MemoryStream ms = new MemoryStream(text))
                {
                    // Create crypto stream    
                    using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
                    {
                        // Read crypto stream    
                        using (StreamReader reader = new StreamReader(cs))
                            plaintext = reader.ReadToEnd();
                    }
                }
            }
            return plaintext;
        }
    }
}
