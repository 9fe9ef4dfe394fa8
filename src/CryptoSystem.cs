/*
 * Encrypts and decrypts strings and byte arrays with AES in ECB mode, returning text as Base64.
 * Decryption and both byte methods build their cipher from KeyLocal, read from the singleton
 * instance, so Decryption reverses Encryption. Output from EncryptionWithKey round-trips through
 * Decryption only when its key equals KeyLocal.
 */
using UnityEngine;
using System.Security.Cryptography;
using System;
using System.Text;

public class CryptoSystem : Singleton<CryptoSystem>
{
    /* Secure Managements */

    public string m_keyLocal;

    public static string KeyLocal { get { return Instance.m_keyLocal; } }

    static Aes CreateAes()
    {
        Aes aesAlg = new AesCryptoServiceProvider();

        aesAlg.KeySize = 256;
        aesAlg.Mode = CipherMode.ECB;
        // The key's UTF-8 bytes must be 16, 24 or 32 long or this assignment throws, and a valid
        // key sets the key size to its own length.
        aesAlg.Key = UTF8Encoding.UTF8.GetBytes(KeyLocal);
        return aesAlg;
    }

    static Aes CreateAesWithKey(string p_key)
    {
        Aes aesAlg = new AesCryptoServiceProvider();

        aesAlg.KeySize = 256;
        aesAlg.Mode = CipherMode.ECB;
        aesAlg.Key = UTF8Encoding.UTF8.GetBytes(p_key);
        return aesAlg;
    }

    public static string Encryption(string p_text)
    {
        // Text is taken as UTF-16 and padded to whole 16-byte blocks: "abc" gives 6 bytes, then
        // one 16-byte block, then 24 Base64 characters.
        byte[] byteText = Encoding.Unicode.GetBytes(p_text);
        return Convert.ToBase64String(EncryptionBytes(byteText));
    }

    public static byte[] EncryptionBytes(byte[] p_input)
    {
        Aes aesAlg = CreateAes();
        ICryptoTransform ict = aesAlg.CreateEncryptor();
        return ict.TransformFinalBlock(p_input, 0, p_input.Length);
    }

    public static string EncryptionWithKey(string p_text, string p_key)
    {
        byte[] byteText = Encoding.Unicode.GetBytes(p_text);
        Aes aesAlg = CreateAesWithKey(p_key);
        ICryptoTransform ict = aesAlg.CreateEncryptor();
        return Convert.ToBase64String(ict.TransformFinalBlock(byteText, 0, byteText.Length));
    }

    public static string Decryption(string cypherText)
    {
        byte[] text = Convert.FromBase64String(cypherText);
        return Encoding.Unicode.GetString(DecryptionBytes(text));
    }

    public static byte[] DecryptionBytes(byte[] p_input)
    {
        Aes aesAlg = CreateAes();
        ICryptoTransform ict = aesAlg.CreateDecryptor();
        return ict.TransformFinalBlock(p_input, 0, p_input.Length);
    }
}
