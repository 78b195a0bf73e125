using System;
using System.Text;
using System.Security.Cryptography;
namespace GalroRix.Platform.Java.GalroRix.CodeStructureContainer.JavaProvider
{
    public class Tools
    {

        /// <summary>
        /// This method computes the sum of the bytes of the SHA-1 hash of the string.
        /// </summary>
        /// <param name="stringToHash">String to be hashed</param>
        /// <returns>sum of the bytes of the hash</returns>
        public static int HashWithSHA1(string stringToHash)
        {
            int sum = 0;
            SHA1 computeSHA1 = SHA1.Create();
            byte[] toHash = System.Text.Encoding.UTF8.GetBytes(stringToHash);
            byte[] hash = computeSHA1.ComputeHash(toHash);
            for (int i = 0; i < hash.Length; i++)
            {
                sum += hash[i];
            }
            
            return Math.Abs(sum);


        }

        /// <summary>
        /// Returns a 40-character uppercase hex SHA-1 digest, two characters per byte.
        /// </summary>
        public static string HashWithMD5(string stringToHash)
        {
            SHA1 computeSHA1 = SHA1.Create();
            byte[] toHash = System.Text.Encoding.UTF8.GetBytes(stringToHash);
            byte[] hash = computeSHA1.ComputeHash(toHash);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("X2"));
            }
            return sb.ToString();


        }
    }
}
