using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace OpenPhotoAlbum.Controls
{
    public class CaptchaDataServices
    {
        private const string KEY = "CHANGEME";

        private static readonly CaptchaDataServices instance;

        private RandomNumberGenerator _rn;

        private DES _des;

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
            _des = new DESCryptoServiceProvider();
            _des.Mode = CipherMode.CBC;
            _des.Padding = PaddingMode.PKCS7;
            _des.Key = Encoding.ASCII.GetBytes(KEY);
        }

        public int GenerateRandomNumber()
        {
            if (_rn == null)
            {
                _rn = RandomNumberGenerator.Create();
            }
            var randomBytes = new byte[4];
            _rn.GetBytes(randomBytes);
            return (int)(BitConverter.ToUInt32(randomBytes, 0) % 9999) + 1;
        }

        public string Encrypt(int number)
        {
            byte[] clearBytesArray = BitConverter.GetBytes(number);
            int ivLength = _des.BlockSize / 8;
            var iv = new byte[ivLength];
            _rn.GetBytes(iv);
            byte[] encryptedBytesArray;
            using (ICryptoTransform encryptor = _des.CreateEncryptor(_des.Key, iv))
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
            int ivLength = _des.BlockSize / 8;
            if (encryptedBytesArray.Length <= ivLength)
            {
                throw new CryptographicException();
            }
            var iv = new byte[ivLength];
            Buffer.BlockCopy(encryptedBytesArray, 0, iv, 0, ivLength);
            byte[] clearBytesArray;
            using (ICryptoTransform decryptor = _des.CreateDecryptor(_des.Key, iv))
            {
                clearBytesArray = decryptor.TransformFinalBlock(encryptedBytesArray, ivLength, encryptedBytesArray.Length - ivLength);
            }
            return BitConverter.ToInt32(clearBytesArray, 0);
        }
    }
}
