// Stand-in for the maker's key library (CdKeyGen): 3DES of the game server's replies, for real, with the key and IV that the server shares (settings CDKEYGEN_3DES_KEY, CDKEYGEN_3DES_IV).
using System;
using System.Security.Cryptography;
using System.Text;

namespace CdKeyGen
{
    public class Crypto3DES
    {
        byte[] mKey;
        byte[] mIV;

        // The key is 16 or 24 bytes and the IV 8 bytes, in UTF-8.
        public Crypto3DES()
        {
            mKey = Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("CDKEYGEN_3DES_KEY") ?? "local-3des-key-24-bytes!");
            mIV = Encoding.UTF8.GetBytes(Environment.GetEnvironmentVariable("CDKEYGEN_3DES_IV") ?? "local-iv");
        }

        // Base64 of the CBC/PKCS7 cipher text of the UTF-8 text.
        public string Encrypt3DES(string text)
        {
            using (TripleDES des = TripleDES.Create())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor(mKey, mIV).TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        // Text that does not decrypt gives an empty string.
        public string Decrypt3DES(string text)
        {
            try
            {
                using (TripleDES des = TripleDES.Create())
                {
                    byte[] cipher = Convert.FromBase64String(text);
                    return Encoding.UTF8.GetString(des.CreateDecryptor(mKey, mIV).TransformFinalBlock(cipher, 0, cipher.Length));
                }
            }
            catch (FormatException)
            {
                return string.Empty;
            }
            catch (CryptographicException)
            {
                return string.Empty;
            }
        }
    }
}
