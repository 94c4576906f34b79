/*
 * Encrypts and decrypts strings and in-memory byte streams with AES, using a key derived from a
 * password by Rfc2898DeriveBytes and the salt from PasswordSalt. The string methods pair up:
 * EncryptString outputs base64 of a 4-byte IV length, the random IV, then the ciphertext, and
 * DecryptString reads that header back through ReadByteArray. The stream methods pair up
 * differently: both the key and the IV come from the password, and only ciphertext is stored. The
 * salt depends on App.C2pFileVersionRead, so that value must match between the encrypt and decrypt
 * calls of one pair.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;
using System.Text;

namespace Cryp2pass
{
    public class AesCrypt
    {

        /// <summary>
        /// Read on every call, so the key depends on App.C2pFileVersionRead at that moment. The
        /// salt text switches at version 1.1, and a different salt gives a different key, so the
        /// text won't decrypt to the original.
        /// </summary>
        public string PasswordSalt
        {
            get
            {
                if (App.C2pFileVersionRead >= 1.1)
                {
                    return "ujW3fXEr6U78qQiP";
                }
                else
                {
                    return "PasswordSalt";
                }
            }
        }

        /// <summary>
        /// Reverses EncryptString: decodes the base64, takes the IV from the header, derives the
        /// same 32-byte key, and reads the rest as UTF-16 text. Input that is not base64 throws
        /// from Convert.FromBase64String, because that call comes before the try.
        /// </summary>
        public string DecryptString(string aCipherText, string aPassword)
        {
            using (Aes aAes = new AesManaged())
            {
                byte[] lEncrypted = Convert.FromBase64String(aCipherText);
                MemoryStream lEncryptStream = new MemoryStream(lEncrypted);

                aAes.KeySize = 256;

                Rfc2898DeriveBytes lKey = new Rfc2898DeriveBytes(aPassword, (Encoding.UTF8.GetBytes(PasswordSalt)));

                // 32 bytes is 256 bits, matching KeySize; EncryptString derives the same 32 bytes
                // from the same password and salt.
                aAes.Key = lKey.GetBytes(32);
                // Consumes the length prefix and the IV, so the CryptoStream below starts exactly
                // at the ciphertext. With a 16-byte AES IV, the first 20 decoded bytes are header.
                aAes.IV = ReadByteArray(lEncryptStream);
                
                // Each text carries its own IV in front of it, so texts made with the fixed IV still
                // read.
                var cs = new CryptoStream(lEncryptStream, aAes.CreateDecryptor(aAes.Key, aAes.IV), CryptoStreamMode.Read);
                // Encoding.Unicode must match the encoding EncryptString used to turn the text
                // into bytes.
                var sr = new StreamReader(cs, Encoding.Unicode);

                try
                {
                    string ret = sr.ReadToEnd();
                    sr.Dispose();
                    cs.Dispose();

                    return ret;
                }
                catch (Exception lErr)
                {
                    // A wrong password or damaged text gives null, as DecryptStream does.
                    return null;
                }
            }
        }
        
        /// <summary>
        /// For example, "ab" is 4 UTF-16 bytes, which padding turns into one 16-byte block. The
        /// output is 4 + 16 + 16 = 36 bytes, which base64 turns into 48 characters.
        /// </summary>
        public string EncryptString(string aPlainText, string aPassword)
        {

            string lEncryptedString = "";

            using (Aes aAes = new AesManaged())
            {

                aAes.KeySize = 256;
 
                Rfc2898DeriveBytes lKey = new Rfc2898DeriveBytes(aPassword, (Encoding.UTF8.GetBytes(PasswordSalt)));

                aAes.Key = lKey.GetBytes(32);

                // A new random IV for every text, written in front of it.
                byte[] iv = aAes.IV;

                MemoryStream lStream = new MemoryStream();

                // The length prefix is in machine byte order, which is the order ReadByteArray
                // uses to read it back.
                lStream.Write(BitConverter.GetBytes(iv.Length), 0, 4);
                lStream.Write(iv, 0, iv.Length);
                
                var cs = new CryptoStream(lStream, aAes.CreateEncryptor(aAes.Key, iv), CryptoStreamMode.Write);
                byte[] pt = Encoding.Unicode.GetBytes(aPlainText);

                cs.Write(pt, 0, pt.Length);
                // Writes the final padded block. Without it, the last block would be missing from
                // lStream.
                cs.FlushFinalBlock();
                cs.Close();

                // Closing cs also closed lStream, but MemoryStream.ToArray still returns the
                // written bytes after Close.
                byte[] ret = lStream.ToArray();
                                
                lStream.Close();

                lEncryptedString = Convert.ToBase64String(ret);

                // Zeroes the key array, after all encryption in this method is done.
                burn(aAes.Key);
            }

            return (lEncryptedString);
        }

        /// <summary>
        /// Reads a file under MyFiles/EncryptedFiles in isolated storage, in the layout EncryptFile
        /// writes: a length-prefixed IV, then the ciphertext. Any failure while reading the text
        /// returns null.
        /// </summary>
        private string DecryptFile()
        {

            IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication();
            // Specify the path.
            String directoryPath = Path.Combine("MyFiles", "EncryptedFiles");
            // Makes sure the directory exists before the file path inside it is opened.
            appStorage.CreateDirectory(directoryPath);
            // Create a file name based on the provided file name.
            // We do assume that the name is valid.
            string filePath = Path.Combine(directoryPath, "TODO: decryptBox.Text");
            // Access a storage area specific to this user and application.
            using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Open the specified file.
                using (var storageStream = storageFile.OpenFile(filePath, FileMode.Open))
                {
                    // Create the key.
                    using (var aes = new AesManaged())
                    {
                        var rfc2898 = new Rfc2898DeriveBytes("TODO: decryptPassWordBox.Password", (Encoding.UTF8.GetBytes(PasswordSalt)));

                        // A 16-byte key, so files use AES-128, unlike the 32-byte key of the
                        // string methods. EncryptFile must derive the same 16 bytes.
                        aes.Key = rfc2898.GetBytes(16);
                        aes.IV = ReadByteArray(storageStream);

                        var cs = new CryptoStream(storageStream, aes.CreateDecryptor(), CryptoStreamMode.Read);
                        var sr = new StreamReader(cs, Encoding.Unicode);

                        try
                        {
                            string ret = sr.ReadToEnd();
                            sr.Dispose();
                            cs.Dispose();

                            return ret;
                        }
                        catch (Exception lErr)
                        {
                            return null;
                        }
                    }
                }
            }
        }
        
        private void EncryptFile(string aPassword)
        {

            IsolatedStorageFile appStorage = IsolatedStorageFile.GetUserStoreForApplication();

            // Specify the path.
            String directoryPath = Path.Combine("MyFiles", "EncryptedFiles");
            appStorage.CreateDirectory(directoryPath);
            
            // Create a file name based on the provided file name.
            // We do assume that the name is valid.
            string filePath = Path.Combine(directoryPath, "encryptedFile.txt");
            // CreateFile leaves an empty file at the path, so the Append below writes from the
            // start of the file.
            IsolatedStorageFileStream isoStream = appStorage.CreateFile(filePath);

            isoStream.Close();

            // Access a storage area specific to this user and application.
            using (var storageFile = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // Open the specified file.
                using (var storageStream = storageFile.OpenFile(filePath, FileMode.Append))
                {
                    // Create the key.
                    using (var aes = new AesManaged())
                    {

                        var rfc2898 = new Rfc2898DeriveBytes(aPassword, (Encoding.UTF8.GetBytes(PasswordSalt)));

                        aes.Key = rfc2898.GetBytes(16);
                        // Same header as EncryptString, so DecryptFile can read the IV back with
                        // ReadByteArray.
                        storageStream.Write(BitConverter.GetBytes(aes.IV.Length), 0, 4);
                        storageStream.Write(aes.IV, 0, aes.IV.Length);

                        // Encrypt and write to the file.
                        using (var cs = new CryptoStream(storageStream, aes.CreateEncryptor(), CryptoStreamMode.Write))
                        {
                            byte[] pt = Encoding.Unicode.GetBytes("TODO: inputBox.Text");

                            cs.Write(pt, 0, pt.Length);
                            cs.FlushFinalBlock();
                        }
                    }
                }
            }

            isoStream.Close();

            isoStream = appStorage.OpenFile(Path.Combine(directoryPath, "encryptedFile.txt"), FileMode.Open);
        
            var sr = new StreamReader(isoStream);

            sr.Close();
            isoStream.Close();
        }

        /// <summary>
        /// Encrypt a stream of bytes (in memory)
        /// </summary>
        /// <param name="aPlainStream">Byte stream</param>
        /// <param name="aPassword">Encryption password</param>
        /// <returns>Encrypted stream of bytes</returns>
        public MemoryStream EncryptStream(MemoryStream aPlainStream, string aPassword)
        {
            // Stores no IV: the same password and salt give the same key and IV each time, and
            // DecryptStream derives both again in the same way.
            MemoryStream lCryptoStream = new MemoryStream();
            
            using (Aes lAes = new AesManaged())
            {
                lAes.KeySize = 256;

                Rfc2898DeriveBytes lKey = new Rfc2898DeriveBytes(aPassword, (Encoding.UTF8.GetBytes(PasswordSalt)));

                // BlockSize is 128, so each GetBytes call takes 16 bytes. Setting a 16-byte Key
                // makes this AES-128, despite KeySize = 256 above. The first 16 derived bytes
                // become the key and the next 16 the IV, so swapping these two lines would break
                // decryption of stored data.
                lAes.Key = lKey.GetBytes(lAes.BlockSize / 8);
                lAes.IV = lKey.GetBytes(lAes.BlockSize / 8);

                using (var cs = new CryptoStream(lCryptoStream, lAes.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] ba = aPlainStream.ToArray();

                    cs.Write(ba, 0, ba.Length);
                    cs.FlushFinalBlock();

                    cs.Close();

                }

                burn(lAes.Key);
                
                // The using block closed lCryptoStream, but ToArray still works, and the copy
                // returned starts at position 0.
                return new MemoryStream(lCryptoStream.ToArray());
            }

        }

        /// <summary>
        /// Decrypts a stream of bytes (in memory) 
        /// </summary>
        /// <param name="aCipherStream">Byte stream</param>
        /// <param name="aPassword">Password to decrypt</param>
        /// <returns>Decrypted stream of bytes, if exception occurs null</returns>
        public MemoryStream DecryptStream(MemoryStream aCipherStream, string aPassword)
        {
            // Mirrors EncryptStream with the same derivation order. Any exception returns null,
            // such as a padding error from a wrong password.
            MemoryStream lPlainStream = new MemoryStream();

            using (Aes lAes = new AesManaged())
            {
                try
                {
                    lAes.KeySize = 256;

                    Rfc2898DeriveBytes lKey = new Rfc2898DeriveBytes(aPassword, (Encoding.UTF8.GetBytes(PasswordSalt)));

                    lAes.Key = lKey.GetBytes(lAes.BlockSize / 8);
                    lAes.IV = lKey.GetBytes(lAes.BlockSize / 8);

                    var cs = new CryptoStream(lPlainStream, lAes.CreateDecryptor(), CryptoStreamMode.Write);

                    byte[] ba = aCipherStream.ToArray();

                    cs.Write(ba, 0, ba.Length);
                    // This step checks and strips the padding, so a wrong key usually fails here.
                    cs.FlushFinalBlock();

                    // The copy is made before finally closes lPlainStream, so the caller gets an
                    // open stream.
                    return new MemoryStream(lPlainStream.ToArray());
                }
                catch
                {
                    return null;
                }
                finally
                {
                    if (lPlainStream != null)
                    {
                        lPlainStream.Close();
                    }

                    if (lAes != null)
                    {
                        lAes.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Reads a 4-byte length in machine byte order, then that many bytes. For example, a prefix
        /// of 16 reads a 16-byte IV. Too few bytes throws SystemException, and a negative length
        /// makes the array allocation throw.
        /// </summary>
        private static byte[] ReadByteArray(Stream s)
        {
            var rawLength = new byte[sizeof(int)];

            if (s.Read(rawLength, 0, rawLength.Length) != rawLength.Length)
            {
                throw new SystemException("Stream did not contain properly formatted byte array");
            }

            byte[] buffer = new byte[BitConverter.ToInt32(rawLength, 0)];
            if (s.Read(buffer, 0, buffer.Length) != buffer.Length)
            {
                throw new SystemException("Did not read byte array properly");
            }

            return buffer;
        }

        /// <summary>
        /// Zeroes the array in place, so the caller's array is cleared. A null array is ignored.
        /// </summary>
        public void burn(byte[] b)
        {
            if (b != null)
            {
                for (int i = 0; i < b.Length; i++)
                {
                    b[i] = 0;
                }

                b = null;
            }
        }
    }
}
