/*
 * Names six hash algorithms, numbered 0 through 5 in the listed order.
 */
namespace BrataNex
{
    /// <summary>
    /// Hash算法类型
    /// </summary>
    public enum HashAlgorithmType
    {
        SHA1,
        SHA256,
        SHA384,
        SHA512,
        RIPEMD160,
        MD5,
    }
}
