using System;

namespace MacMBoxExport
{
    /// <summary>
    /// The config file's cipher. Its keys are not part of this code, so it refuses both ways and no config
    /// file can be written or read.
    /// </summary>
    public static class Security
    {
        public static string Encrypt(string plainText, string key)
        {
            throw new NotSupportedException("The config file's cipher is not available.");
        }

        public static string Decrypt(string cipherText, string key)
        {
            throw new NotSupportedException("The config file's cipher is not available.");
        }
    }
}
