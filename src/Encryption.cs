/*
 * Converts between plain text files and AES-encrypted files, using a key and IV taken as the UTF-8
 * bytes of fixed strings. The public methods read a file, pass its contents through
 * EncryptStringToBytes_Aes or DecryptStringFromBytes_Aes, and then write or return the result. All
 * of them except ReadEncryptedFile_ToString catch exceptions, log the message and return false or
 * an empty array.
 */
using System;
using System.IO;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public static class Encryption {

    /// <summary>
    /// The UTF-8 bytes of these strings become the AES key and IV, so the key must come to 16, 24
    /// or 32 bytes and the IV to 16 bytes.
    /// </summary>
    private const string key_seed = "REPLACE_WITH_32_CHAR_AES_KEY_000";
    private const string IV_seed = "REPLACE_IV_16_CH";

    public static bool CreateEncryptedFile(string plain_file, string encrypted_file) {
        try {
            string text = File.ReadAllText(plain_file);
            byte[] encrypted = EncryptStringToBytes_Aes(text, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
            File.WriteAllBytes(encrypted_file, encrypted);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads encrypted_file and writes the decrypted text to plain_file, the reverse of
    /// CreateEncryptedFile.
    /// </summary>
    public static bool CreateUnencryptedFile(string plain_file, string encrypted_file) {
        try {
            byte[] encrypted = File.ReadAllBytes(encrypted_file);
            string unencrypted = DecryptStringFromBytes_Aes(encrypted, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
            File.WriteAllText(plain_file, unencrypted);
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
            return false;
        }
        return true;
    }

    public static string[] ReadEncryptedFile(string encrypted_file) {
        try {
            byte[] encrypted = File.ReadAllBytes(encrypted_file);
            string unencrypted = DecryptStringFromBytes_Aes(encrypted, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
            // Splits on newline only, so lines from CRLF text keep a trailing carriage return.
            return unencrypted.Split(new char[] {'\n'});
        } catch (Exception ex) {
            Debug.LogError(ex.Message);
            return new string[0];
        }
    }

    public static string ReadEncryptedFile_ToString(string encrypted_file) {
        // Unlike the other readers, this one lets file and decryption errors reach the caller.
        byte[] encrypted = File.ReadAllBytes(encrypted_file);
        string unencrypted = DecryptStringFromBytes_Aes(encrypted, Encoding.UTF8.GetBytes(key_seed), Encoding.UTF8.GetBytes(IV_seed));
        return unencrypted;
    }

    static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV) {
        // Empty text is rejected, so an empty plain file makes CreateEncryptedFile log the error
        // and return false.
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (Key == null || Key.Length == 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length == 0)
            throw new ArgumentNullException("Key");
        byte[] encrypted;
        using (AesManaged aesAlg = new AesManaged()) {
            aesAlg.Key = Key;
            aesAlg.IV = IV;
            var encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
            using (MemoryStream msEncrypt = new MemoryStream()) {
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                    // Closing the writer also closes the CryptoStream, which writes the final
                    // padded block; MemoryStream.ToArray still works after the stream is closed.
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
                        swEncrypt.Write(plainText);
                    }
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
        return encrypted;
    }

    static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV) {
        if (cipherText == null || cipherText.Length == 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length == 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length == 0)
            throw new ArgumentNullException("Key");
        string plaintext = null;
        using (AesManaged aesAlg = new AesManaged()) {
            aesAlg.Key = Key;
            aesAlg.IV = IV;
            var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);
            using (MemoryStream msDecrypt = new MemoryStream(cipherText)) {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                    // No encoding is given, so the reader detects a byte order mark and otherwise
                    // reads UTF-8, matching the StreamWriter default used for encryption.
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }
        }
        return plaintext;
    }
}
