/*
 * Encrypts and decrypts strings with AES. Each call derives the key from the shared secret with
 * PBKDF2, so both directions must use the same secret.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The save file's format: AES with a key derived from the secret, as base64 of the IV followed by
/// the cipher text. Decrypting with another secret or a damaged string throws.
/// </summary>
public class SimpleAES
{
    /// <summary>
    /// The salt and iteration count are fixed, so one secret always gives the same key; changing
    /// either makes earlier saves unreadable.
    /// </summary>
    private static readonly byte[] SALT = Encoding.ASCII.GetBytes("o6806642kbM7c5");
    private const int KEY_ITERATIONS = 1000;

    private static byte[] DeriveKey(string sharedSecret)
    {
        // 32 bytes give an AES-256 key.
        return Rfc2898DeriveBytes.Pbkdf2(sharedSecret, SALT, KEY_ITERATIONS, HashAlgorithmName.SHA256, 32);
    }

    public static string EncryptStringAES(string plainText, string sharedSecret)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(sharedSecret);
            // A new random IV on each call makes the same text encrypt differently each time; it
            // is written in the clear ahead of the cipher text.
            aes.GenerateIV();
            using (MemoryStream output = new MemoryStream())
            {
                output.Write(aes.IV, 0, aes.IV.Length);
                using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] plain = Encoding.UTF8.GetBytes(plainText);
                    crypto.Write(plain, 0, plain.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }

    public static string DecryptStringAES(string cipherText, string sharedSecret)
    {
        byte[] data = Convert.FromBase64String(cipherText);
        using (Aes aes = Aes.Create())
        {
            aes.Key = DeriveKey(sharedSecret);
            // BlockSize is 128 bits, so the first 16 bytes are the IV and the rest is the cipher
            // text; input shorter than 16 bytes makes Array.Copy throw.
            byte[] iv = new byte[aes.BlockSize / 8];
            Array.Copy(data, iv, iv.Length);
            aes.IV = iv;
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] plain = decryptor.TransformFinalBlock(data, iv.Length, data.Length - iv.Length);
                return Encoding.UTF8.GetString(plain);
            }
        }
    }
}
