/// <summary>
/// Abstract contract for password-based string encryption and decryption plus SHA-256 hashing;
/// GetEncryption always returns a new DESEncryption.
/// </summary>
public abstract class Encryption
{
    public static Encryption GetEncryption()
	{
		return new DESEncryption();
	}

    public abstract string Encrypt(string plainText, string password);

    public abstract bool TryDecrypt(string cipherText, string password, out string plainText);

    public abstract byte[] ComputeHashSha256(byte[] input);
}
