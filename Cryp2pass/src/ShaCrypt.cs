/*
 * Produces SHA-256 digests of text as Base64 strings. EncryptString hashes the plain text joined
 * directly to the password, and GetHashString hashes the text alone. Both results are one-way
 * digests.
 */
namespace Cryp2pass {
    using System;
    using System.IO.IsolatedStorage;
    using System.Security.Cryptography;
    using System.Text;
    
    public class ShaCrypt {
        public string EncryptString (string aPlainText, string aPassword) {
            string result = "";

            string plainTxt = aPlainText + aPassword;
            // Encoding.Unicode is UTF-16 little-endian, two bytes per character.
            byte[] plainTextBytes = Encoding.Unicode.GetBytes (plainTxt);
            byte[] hashBytes;

            {
                SHA256        sha256 = new SHA256Managed ();
                hashBytes = sha256.ComputeHash (plainTextBytes);
            }
            // The 32-byte digest becomes a 44-character Base64 string.
            result = Convert.ToBase64String (hashBytes);
            return result;
        }
        
        public string GetHashString (string aPlainText) {
            string result = "";

            string plainTxt = aPlainText;
            byte[] plainTextBytes = Encoding.Unicode.GetBytes (plainTxt);
            byte[] hashBytes;

            {
                SHA256        sha256 = new SHA256Managed ();
                hashBytes = sha256.ComputeHash (plainTextBytes);
            }
            result = Convert.ToBase64String (hashBytes);
            return result;
        }
    }
}
