/*
 * Tests encryption round trips and salted hashing.
 */
using System;
using Xunit;

namespace BrataNex.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void EncrypterRoundTripsRsaAndDes()
        {
            // RSA and DES must round-trip text with Chinese characters. A different container name
            // must change the DES output, and the one-argument overload must preserve mixed line
            // endings.
            string rsa = Encrypter.EncryptRSA("机密 text");
            Assert.NotEqual("机密 text", rsa);
            Assert.Equal("机密 text", Encrypter.DecryptRSA(rsa));

            string des = Encrypter.EncryptDES("机密 text", "container-one");
            Assert.Equal("机密 text", Encrypter.DecryptDES(des, "container-one"));
            Assert.NotEqual(des, Encrypter.EncryptDES("机密 text", "other-container"));
            Assert.Equal("第一行\n第二行\r\n", Encrypter.DecryptDES(Encrypter.EncryptDES("第一行\n第二行\r\n")));
        }

        [Fact]
        public void SaltedHashVerifiesItsOwnTextOnly()
        {
            foreach (HashAlgorithmType type in Enum.GetValues(typeof(HashAlgorithmType)))
            {
                string hash = SimpleHash.ComputeHash("password", type);
                Assert.True(SimpleHash.VerifyHash("password", type, hash));
                Assert.False(SimpleHash.VerifyHash("Password", type, hash));
            }
            // Two hashes of the same text must differ, which shows a fresh salt on each call. A
            // bogus 8-byte value must fail verification rather than throw.
            Assert.NotEqual(SimpleHash.ComputeHash("password", HashAlgorithmType.SHA256), SimpleHash.ComputeHash("password", HashAlgorithmType.SHA256));
            Assert.False(SimpleHash.VerifyHash("password", HashAlgorithmType.SHA512, Convert.ToBase64String(new byte[8])));
        }
    }
}
