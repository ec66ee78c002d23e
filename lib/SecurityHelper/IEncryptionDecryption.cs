namespace Torritix.DordeTor.Client.SecurityHelper
{
    /// <summary>
    /// Symmetric encryption of stored text values.
    /// </summary>
    public interface IEncryptionDecryption
    {
        /// <summary>
        /// Encrypts value with a key derived from the key text; the result is printable text.
        /// </summary>
        string EncryptString(string value, string key, string iv);

        /// <summary>
        /// Returns the text given to EncryptString with the same key; throws when the key is wrong
        /// or the input is not such a result.
        /// </summary>
        string DecryptString(string value, string key, string iv);

        /// <summary>
        /// A new random key text.
        /// </summary>
        string GenerateRandomSecureKey();
    }
}
