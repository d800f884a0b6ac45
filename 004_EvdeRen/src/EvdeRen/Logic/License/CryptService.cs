/*
 * Encrypts with AES-CBC and then authenticates with HMAC-SHA256, producing the layout IV (16
 * bytes) | ciphertext | MAC (32 bytes). Both keys are derived from the one string key by hashing
 * it with different purpose prefixes, so the encryption key and the MAC key differ. TryDecrypt
 * checks the length and the MAC before decrypting, and reports every failure as false instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace EvdeRen.Logic.License
{
    public class CryptService : ICryptService
    {
        private const int IvLength = 16;
        private const int MacLength = 32;

        public byte[] Encrypt(byte[] data, string key)
        {
            using (var aes = Aes.Create())
            {
                // SHA-256 yields 32 bytes, so this is AES-256, and a new random IV is used for
                // each call.
                aes.Key = DeriveKey(key, "enc");
                aes.GenerateIV();
                // EncryptCbc pads with PKCS7 by default, so the ciphertext is a whole number of
                // 16-byte blocks. For example, 20 bytes of data become 32.
                var cipher = aes.EncryptCbc(data, aes.IV);
                var body = aes.IV.Concat(cipher).ToArray();
                // The MAC covers both the IV and the ciphertext.
                return body.Concat(Mac(body, key)).ToArray();
            }
        }

        public bool TryDecrypt(byte[] encryptedData, string key, out byte[] decryptedData)
        {
            decryptedData = null;
            // 16 + 32 + 16 = 64 bytes is the shortest valid input, because even empty data pads to
            // one 16-byte block.
            if (encryptedData == null || encryptedData.Length < IvLength + MacLength + 16)
            {
                return false;
            }

            var body = encryptedData.Take(encryptedData.Length - MacLength).ToArray();
            var mac = encryptedData.Skip(body.Length).ToArray();
            // FixedTimeEquals takes the same time wherever the bytes differ. Decryption is not
            // attempted unless the MAC matches.
            if (!CryptographicOperations.FixedTimeEquals(mac, Mac(body, key)))
            {
                return false;
            }

            try
            {
                using (var aes = Aes.Create())
                {
                    aes.Key = DeriveKey(key, "enc");
                    // Bad padding surfaces as a CryptographicException and turns into false.
                    decryptedData = aes.DecryptCbc(body.Skip(IvLength).ToArray(), body.Take(IvLength).ToArray());
                    return true;
                }
            }
            catch (CryptographicException)
            {
                return false;
            }
        }

        private static byte[] Mac(byte[] body, string key)
        {
            using (var hmac = new HMACSHA256(DeriveKey(key, "mac")))
            {
                return hmac.ComputeHash(body);
            }
        }

        private static byte[] DeriveKey(string key, string purpose)
        {
            // A null key is treated as an empty string.
            return SHA256.HashData(Encoding.UTF8.GetBytes(purpose + ":" + (key ?? string.Empty)));
        }
    }
}
