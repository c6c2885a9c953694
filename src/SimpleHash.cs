/*
 * Salted hashing of text for later checking. ComputeHash appends a salt to the UTF-8 text, hashes
 * the result with the chosen algorithm, and returns Base64 of the digest followed by the salt;
 * unless a salt is given, it uses 4 to 7 random non-zero bytes. VerifyHash decodes such a string,
 * splits off the salt after the digest length implied by the algorithm, recomputes the hash with
 * that salt and compares the two Base64 strings. Both methods must map each HashAlgorithmType to
 * the same algorithm and size, including the MD5 fallback. Malformed Base64 makes VerifyHash throw
 * rather than return false.
 */
using System;
using System.Linq;
using System.Text;

using System.Security.Cryptography;

namespace BrataNex
{
    /// <summary>
    /// Hash算法使用类
    /// </summary>
    public class SimpleHash
    {
        /// <summary>
        /// 判断比较一个通过Hash算法获取的字符串hashValue和平文字符串PlainText是否出自同一个源，也就是说判断推算的平文和实际的平文是否一致
        /// </summary>
        /// <param name="plainText">平文字符串</param>
        /// <param name="hashAlgorithmType">Hash算法类型</param>
        /// <param name="hashValue">Hash计算后的值</param>
        /// <returns></returns>
        public static bool VerifyHash(string plainText, HashAlgorithmType hashAlgorithmType, string hashValue)
        {
            // Convert base64-encoded hash value into a byte array.
            byte[] hashWithSaltBytes = Convert.FromBase64String(hashValue);
            //依据Hash算法长度确定值
            int hashSizeInBits = 0;
            // The digest length shows where the salt begins. For SHA256, 256 / 8 = 32 bytes of
            // hash, so a 38-byte decoded value carries a 6-byte salt. A value of exactly the
            // digest length yields an empty salt, which ComputeHash uses as it is rather than
            // making a new one.
            switch (hashAlgorithmType)
            {
                case HashAlgorithmType.SHA1: hashSizeInBits = 160; break;
                case HashAlgorithmType.SHA256: hashSizeInBits = 256; break;
                case HashAlgorithmType.SHA384: hashSizeInBits = 384; break;
                case HashAlgorithmType.SHA512: hashSizeInBits = 512; break;
                case HashAlgorithmType.RIPEMD160: hashSizeInBits = 160; break;
                case HashAlgorithmType.MD5: hashSizeInBits = 128; break;
                // This matches the MD5 fallback in ComputeHash; otherwise unlisted values would
                // split the salt at the wrong offset.
                default: hashSizeInBits = 128; break;
            }
            // Convert size of hash from bits to bytes.
            int hashSizeInBytes = hashSizeInBits / 8;
            // Make sure that the specified hash value is long enough.
            if (hashWithSaltBytes.Length < hashSizeInBytes)
                return false;
            // Allocate array to hold salt.
            byte[] saltBytes = new byte[hashWithSaltBytes.Length - hashSizeInBytes];
            // Copy salt from the end of the hash to the new array.
            for (int i = 0; i < saltBytes.Length; i++)
                saltBytes[i] = hashWithSaltBytes[hashSizeInBytes + i];
            // Compute a new hash string.
            string expectedHashString = ComputeHash(plainText, hashAlgorithmType, saltBytes);
            //return if two strings are equal.
            return (hashValue == expectedHashString);
        }

        /// <summary>
        /// 通过常见Hash算法进行加密后获取一个字符串
        /// </summary>
        /// <param name="plainText">平文字符串</param>
        /// <param name="hashAlgorithmType">Hash算法类型</param>
        /// <param name="saltBytes">加密盐字数组</param>
        /// <returns></returns>
        public static string ComputeHash(string plainText, HashAlgorithmType hashAlgorithmType, byte[] saltBytes = null)
        {
            // Only null triggers a fresh salt. VerifyHash passes in the salt it extracted, so the
            // recomputed string can equal the stored one.
            if (saltBytes == null)
            {
                // Define min and max salt sizes.
                int minSaltSize = 4;
                // Random.Next excludes the upper bound, so the salt is 4 to 7 bytes long; the byte
                // values themselves come from the cryptographic generator.
                int maxSaltSize = 8;
                // Generate a random number for the size of the salt.
                saltBytes = new byte[new Random().Next(minSaltSize, maxSaltSize)];
                // Allocate a byte array, which will hold the salt.
                // Initialize a random number generator.
                RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
                // Fill the salt with cryptographically strong byte values.
                rng.GetNonZeroBytes(saltBytes);
            }
            // Convert plain text into a byte array.
            byte[] plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
            // Allocate array, which will hold plain text and salt.
            byte[] plainTextWithSaltBytes = new byte[plainTextBytes.Length + saltBytes.Length];
            // Copy plain text bytes into resulting array.
            for (int i = 0; i < plainTextBytes.Length; i++)
                plainTextWithSaltBytes[i] = plainTextBytes[i];
            // Append salt bytes to the resulting array.
            for (int i = 0; i < saltBytes.Length; i++)
                plainTextWithSaltBytes[plainTextBytes.Length + i] = saltBytes[i];
            // The output is the digest followed by the salt. For example, SHA1 with a 5-byte salt
            // gives 20 + 5 = 25 bytes, encoded as 36 Base64 characters.
            HashAlgorithm hash;
            // Make sure hashing algorithm name is specified.
            switch (hashAlgorithmType)
            {
                // RIPEMD160 and SHA1 both produce 160-bit digests, matching the sizes VerifyHash
                // assumes.
                case HashAlgorithmType.RIPEMD160: hash = new RIPEMD160Managed(); break;
                case HashAlgorithmType.SHA1: hash = new SHA1Managed(); break;
                case HashAlgorithmType.SHA256: hash = new SHA256Managed(); break;
                case HashAlgorithmType.SHA384: hash = new SHA384Managed(); break;
                case HashAlgorithmType.SHA512: hash = new SHA512Managed(); break;
                case HashAlgorithmType.MD5: hash = new MD5CryptoServiceProvider(); break;
                default: hash = new MD5CryptoServiceProvider(); break;
            }
            // Compute hash value of our plain text with appended salt.
            byte[] hashBytes = hash.ComputeHash(plainTextWithSaltBytes);
            // Create array which will hold hash and original salt bytes.
            byte[] hashWithSaltBytes = new byte[hashBytes.Length + saltBytes.Length];
            // Copy hash bytes into resulting array.
            for (int i = 0; i < hashBytes.Length; i++)
                hashWithSaltBytes[i] = hashBytes[i];
            // Append salt bytes to the result.
            for (int i = 0; i < saltBytes.Length; i++)
                hashWithSaltBytes[hashBytes.Length + i] = saltBytes[i];
            // Convert result into a base64-encoded string.
            return Convert.ToBase64String(hashWithSaltBytes);
        }
    }
}
