using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// DES (CBC) under a key derived from the password, with a random IV stored before the cipher
/// text. The encrypted block starts with a check hash of the text, so an edited value fails to
/// decrypt instead of yielding garbage.
/// </summary>
public class DESEncryption : Encryption
{
    public override string Encrypt(string plainText, string password)
    {
        var text = Encoding.UTF8.GetBytes(plainText);
        using (var des = create(password))
        {
            var data = check(text).Concat(text).ToArray();
            var cipher = des.CreateEncryptor().TransformFinalBlock(data, 0, data.Length);
            return Convert.ToBase64String(des.IV.Concat(cipher).ToArray());
        }
    }

    public override bool TryDecrypt(string cipherText, string password, out string plainText)
    {
        plainText = null;
        try
        {
            var all = Convert.FromBase64String(cipherText);
            using (var des = create(password))
            {
                des.IV = all.Take(8).ToArray();
                var data = des.CreateDecryptor().TransformFinalBlock(all, 8, all.Length - 8);
                var text = data.Skip(8).ToArray();
                if (data.Length < 8 || !check(text).SequenceEqual(data.Take(8)))
                {
                    return false;
                }
                plainText = Encoding.UTF8.GetString(text);
                return true;
            }
        }
        catch (Exception)
        {
            // Not base64, a wrong length or a bad padding: not a value of ours.
            return false;
        }
    }

    public override byte[] ComputeHashSha256(byte[] input)
    {
        return SHA256.HashData(input);
    }

    DES create(string password)
    {
        var des = DES.Create();
        des.Key = ComputeHashSha256(Encoding.UTF8.GetBytes(password)).Take(8).ToArray();
        return des;
    }

    byte[] check(byte[] text)
    {
        return ComputeHashSha256(text).Take(8).ToArray();
    }
}
