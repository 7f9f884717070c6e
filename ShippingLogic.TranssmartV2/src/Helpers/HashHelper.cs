using System.Security.Cryptography;

namespace ShippingLogic.TranssmartV2.Helpers
{
    public class HashHelper
    {
        /// <summary>
        /// The MD5 hash of the bytes, 16 bytes long.
        /// </summary>
        public byte[] ComputeHash(byte[] bytes)
        {
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(bytes);
            }
        }
    }
}
