/*
 * Static helpers that turn text into Base64 ciphertext and back. They use either an RSA key pair
 * held in a named key container, or DES keyed from the first eight characters of the container
 * argument. Each decrypt method expects the exact output of its matching encrypt method and the
 * same container name.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BrataNex
{
    /// <summary>
    /// 加密算法
    /// </summary>
    public class Encrypter
    {
        private static byte[] desKey = new byte[0];
        private static byte[] desIV = new byte[] { 0x12, 0x34, 0x56, 0x78, 0x90, 0xab, 0xcd, 0xef };

        /// <summary>
        /// 使用RSA公钥加密文本
        /// </summary>
        /// <param name="content">文本</param>
        /// <param name="container">密钥容器名称</param>
        /// <returns></returns>
        public static string EncryptRSA(string content, string container = "_default_")
        {
            //RSA加密
            CspParameters param = new CspParameters();
            // The container keeps the key pair, so encryption and decryption must name the same
            // container in the same key store.
            param.KeyContainerName = container;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
            {
                // Encoding.Default is the machine's code page, so text round-trips only between
                // environments that share it. With PKCS#1 v1.5 padding, the byte count must not
                // exceed the key size in bytes minus 11.
                byte[] plaindata = Encoding.Default.GetBytes(content);//要加密的数据
                byte[] encryptdata = rsa.Encrypt(plaindata, false);

                return Convert.ToBase64String(encryptdata);
            }
        }

        /// <summary>
        /// 使用RSA私钥解密文本
        /// </summary>
        /// <param name="content">文本</param>
        /// <param name="container">密钥容器名称</param>
        /// <returns></returns>
        public static string DecryptRSA(string content, string container = "_default_")
        {
            //RSA解密
            CspParameters param = new CspParameters();
            param.KeyContainerName = container;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
            {
                byte[] encryptdata = Convert.FromBase64String(content);
                byte[] plaindata = rsa.Decrypt(encryptdata, false);
                return Encoding.Default.GetString(plaindata);
            }
        }

        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="content">文本</param>
        /// <param name="container">密钥容器名称</param>
        /// <returns>加密后文本</returns>
        public static string EncryptDES(String content, string container = "_default_")
        {
            // DES needs exactly 8 key bytes. A container shorter than 8 characters makes Substring
            // throw, and non-ASCII characters give more than 8 UTF-8 bytes. The default _default_
            // becomes _default.
            byte[] key = Encoding.UTF8.GetBytes(container.Substring(0, 8));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, desIV), CryptoStreamMode.Write))
            using (StreamWriter sw = new StreamWriter(cs))
            {
                // WriteLine appends a line break that DecryptDES strips again; closing the writer
                // flushes the final padded block before ms is read.
                sw.WriteLine(content);
                sw.Close();
                cs.Close();
            }
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="content">文本</param>
        /// <param name="container">密钥容器名称</param>
        /// <returns>解密后文本</returns>
        public static string DecryptDES(string content, string container = "_default_")
        {
            byte[] key = Encoding.UTF8.GetBytes(container.Substring(0, 8));
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(content));
            using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, desIV), CryptoStreamMode.Read))
            using (StreamReader sr = new StreamReader(cs))
            {
                string temp = sr.ReadToEnd();
                sr.Close();
                cs.Close();
                ms.Close();
                // Removes one trailing \r\n or \n, the one WriteLine added, so a line break that
                // was part of the original text survives.
                return temp.Remove(temp.Length - (temp.EndsWith("\r\n") ? 2 : temp.EndsWith("\n") ? 1 : 0));
            }
        }
    }
}
