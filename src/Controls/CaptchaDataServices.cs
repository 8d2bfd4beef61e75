/*
 * Produces captcha numbers and hands them to the client only in encrypted form.
 * GenerateRandomNumber draws the number, and Encrypt turns it into a base64 token made of a random
 * IV followed by AES-CBC cipher text. Decrypt reverses this, and MarkUsed records a token's cipher
 * part so the same answer is not accepted twice. Everything runs on one shared instance, whose key
 * lasts for the life of the process unless it is set from configuration.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Security.Cryptography;

namespace OpenPhotoAlbum.Controls
{
    public class CaptchaDataServices
    {
        /// <summary>
        /// Optional setting: a base64 AES key. Without it each start makes its own random key.
        /// </summary>
        private const string KEY_SETTING = "captchaKey";

        private static readonly CaptchaDataServices instance;

        private RandomNumberGenerator _rn;

        private SymmetricAlgorithm _cipher;

        /// <summary>
        /// Holds the cipher parts of answered tokens, shared across requests and guarded by a lock.
        /// </summary>
        private readonly HashSet<string> _usedData = new HashSet<string>();

        static CaptchaDataServices()
        {
            instance = new CaptchaDataServices();
        }

        public static CaptchaDataServices Instance {
            get {
                return instance;
            }
        }

        private CaptchaDataServices()
        {
            _rn = RandomNumberGenerator.Create();
            _cipher = Aes.Create();
            _cipher.Mode = CipherMode.CBC;
            _cipher.Padding = PaddingMode.PKCS7;
            string key = ConfigurationManager.AppSettings[KEY_SETTING];
            if (!string.IsNullOrEmpty(key))
            {
                _cipher.Key = Convert.FromBase64String(key);
            }
        }

        public int GenerateRandomNumber()
        {
            if (_rn == null)
            {
                _rn = RandomNumberGenerator.Create();
            }
            var randomBytes = new byte[4];
            _rn.GetBytes(randomBytes);
            // The result runs from 1 to 9999: the unsigned value modulo 9999 gives 0..9998, and 1
            // is added. Example: 10000 % 9999 = 1, which returns 2.
            return (int)(BitConverter.ToUInt32(randomBytes, 0) % 9999) + 1;
        }

        public string Encrypt(int number)
        {
            // The int becomes 4 bytes, which PKCS7 pads to one 16-byte AES block. The token is
            // therefore 16 IV bytes plus 16 cipher bytes: 32 bytes, or 44 base64 characters.
            byte[] clearBytesArray = BitConverter.GetBytes(number);
            int ivLength = _cipher.BlockSize / 8;
            var iv = new byte[ivLength];
            // A fresh IV on each call makes two encryptions of the same number differ.
            _rn.GetBytes(iv);
            byte[] encryptedBytesArray;
            using (ICryptoTransform encryptor = _cipher.CreateEncryptor(_cipher.Key, iv))
            {
                encryptedBytesArray = encryptor.TransformFinalBlock(clearBytesArray, 0, clearBytesArray.Length);
            }
            var output = new byte[ivLength + encryptedBytesArray.Length];
            Buffer.BlockCopy(iv, 0, output, 0, ivLength);
            Buffer.BlockCopy(encryptedBytesArray, 0, output, ivLength, encryptedBytesArray.Length);
            return Convert.ToBase64String(output);
        }

        public int Decrypt(string encryptedBase64String)
        {
            byte[] encryptedBytesArray = Convert.FromBase64String(encryptedBase64String);
            int ivLength = _cipher.BlockSize / 8;
            // A token no longer than the IV has no cipher text to decrypt.
            if (encryptedBytesArray.Length <= ivLength)
            {
                throw new CryptographicException();
            }
            var iv = new byte[ivLength];
            Buffer.BlockCopy(encryptedBytesArray, 0, iv, 0, ivLength);
            byte[] clearBytesArray;
            using (ICryptoTransform decryptor = _cipher.CreateDecryptor(_cipher.Key, iv))
            {
                // A wrong key or altered bytes can fail the padding check here and throw
                // CryptographicException.
                clearBytesArray = decryptor.TransformFinalBlock(encryptedBytesArray, ivLength, encryptedBytesArray.Length - ivLength);
            }
            return BitConverter.ToInt32(clearBytesArray, 0);
        }

        /// <summary>
        /// Records captcha data as answered; false when it was answered before. The part after the
        /// IV is kept, since another IV turns the same cipher text into another number.
        /// </summary>
        public bool MarkUsed(string encryptedBase64String)
        {
            // Text that is not base64 throws FormatException here, as it does in Decrypt.
            byte[] encryptedBytesArray = Convert.FromBase64String(encryptedBase64String);
            int ivLength = _cipher.BlockSize / 8;
            lock (_usedData)
            {
                return _usedData.Add(Convert.ToBase64String(encryptedBytesArray, ivLength, encryptedBytesArray.Length - ivLength));
            }
        }
    }
}
