using System;
using System.Security.Cryptography;
using System.Text;

namespace GalveNo.API.Helpers;

/// <summary>
/// Keeps a secret (the SonarQube token) out of the project file as plain text: AES with a key
/// derived from the machine and user names, a random IV written before the cipher text, all in
/// Base64. A value written on another machine or by another user reads back as empty.
/// </summary>
public static class SecureStorage
{
    private static readonly byte[] s_Salt = Encoding.UTF8.GetBytes("GalveNo.API.Helpers.SecureStorage");

    private static byte[] GetKey()
    {
        string owner = Environment.MachineName + "\\" + Environment.UserName;
        return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(owner), s_Salt, 10000, HashAlgorithmName.SHA256, 32);
    }

    public static string Encrypt(string plainText)
    {
        if (string.IsNullOrEmpty(plainText))
            return string.Empty;

        using Aes aes = Aes.Create();
        aes.Key = GetKey();
        aes.GenerateIV();
        byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
        byte[] data = new byte[aes.IV.Length + cipher.Length];
        aes.IV.CopyTo(data, 0);
        cipher.CopyTo(data, aes.IV.Length);
        return Convert.ToBase64String(data);
    }

    public static string Decrypt(string encryptedText)
    {
        if (string.IsNullOrEmpty(encryptedText))
            return string.Empty;

        try
        {
            byte[] data = Convert.FromBase64String(encryptedText);
            using Aes aes = Aes.Create();
            aes.Key = GetKey();
            byte[] iv = data.AsSpan(0, 16).ToArray();
            byte[] plain = aes.DecryptCbc(data.AsSpan(16).ToArray(), iv);
            return Encoding.UTF8.GetString(plain);
        }
        catch (Exception e) when (e is FormatException || e is CryptographicException || e is ArgumentException)
        {
            return string.Empty;
        }
    }
}
