/*
 * Encrypts and decrypts byte arrays with AES in CBC mode without padding, using the same bytes as
 * both key and IV. Both methods set up a fresh Aes instance the same way, so Decrypt only recovers
 * data that AESEncrypt produced with the same key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;

namespace Library_For_All
{
    public class AES128_Cryption
    {
        public static Byte[] AESEncrypt(Byte[] Data, Byte[] Key)
        {
            using (var SymmetricAlgorithm = Aes.Create())
            {
                SymmetricAlgorithm.Key = Key;
                // The IV must be exactly one 16-byte block, so a key of any other length fails
                // here even though Key accepts 24 or 32 bytes.
                SymmetricAlgorithm.IV = Key;
                SymmetricAlgorithm.Mode = CipherMode.CBC;     //CBC
                // With no padding, Data.Length must be a multiple of 16, and the output is the
                // same length as the input: 32 bytes in gives 32 bytes out, while 30 bytes make
                // FlushFinalBlock throw.
                SymmetricAlgorithm.Padding = PaddingMode.None;//pkcs7无

                ICryptoTransform CryptoTransform = SymmetricAlgorithm.CreateEncryptor(SymmetricAlgorithm.Key, SymmetricAlgorithm.IV);
                using (var memoryStream = new MemoryStream())
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, CryptoTransform, CryptoStreamMode.Write))
                    {
                        //将加密后的数据写入内存流
                        cryptoStream.Write(Data, 0, Data.Length);
                        cryptoStream.FlushFinalBlock();
                    }
                    return memoryStream.ToArray();//返回加密后的byte数组
                }
            }
        }
        
        /// <summary>
        /// Uses the same settings as AESEncrypt. Because there is no padding to check, a wrong key
        /// returns garbage bytes instead of throwing.
        /// </summary>
        public static Byte[] Decrypt(Byte[] Datas, Byte[] key)
        {
            using (var SymmetricAlgorithm = Aes.Create())
            {
                SymmetricAlgorithm.Key = key;
                SymmetricAlgorithm.IV = key;
                SymmetricAlgorithm.Mode = CipherMode.CBC;
                SymmetricAlgorithm.Padding = PaddingMode.None;

                ICryptoTransform CryptoTransform = SymmetricAlgorithm.CreateDecryptor(SymmetricAlgorithm.Key, SymmetricAlgorithm.IV);
                using (var memoryStream = new MemoryStream(Datas))
                {
                    using (var cryptoStream = new CryptoStream(memoryStream, CryptoTransform, CryptoStreamMode.Read))
                    {
                        using (var memoryStream2 = new MemoryStream())
                        {
                            //将解密后的数据拷贝到内存输出流
                            cryptoStream.CopyTo(memoryStream2);
                            return memoryStream2.ToArray();
                        }
                    }
                }
            }
        }
    }
}
