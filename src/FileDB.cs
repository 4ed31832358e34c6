/*
 * Encrypts and decrypts whole files with Rijndael under a key derived from a static, settable
 * password, and adds thin wrappers for deleting and creating files. The password is class-wide
 * state. Whatever DBFilePassword holds when EncryptFile runs must be set again before DecryptFile
 * reads that file, or decryption fails. Each method rethrows failures as a plain Exception with a
 * fixed message.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace HelperDLL
{
    public class FileDB
    {
        private static string dbfilepassword = "CHANGEME";
        /// <summary>
        /// The setter replaces the password for every later call in the process.
        /// </summary>
        public static string DBFilePassword { get => dbfilepassword; set => dbfilepassword = value; }

        /// <summary>
        /// 加密文件
        /// </summary>
        /// <param name="inputFile">原始文件路径</param>
        /// <param name="outputFile">加密后文件路径</param>
        public static void EncryptFile(string inputFile, string outputFile)
        {
            try
            {
                UnicodeEncoding ByteConverter = new UnicodeEncoding();
                // UnicodeEncoding is UTF-16 little-endian, so each password character contributes
                // two bytes.
                byte[] key = ByteConverter.GetBytes(dbfilepassword);

                byte[] iv = new byte[16];
                // For example, an 8-character password gives 16 bytes and fills the array exactly.
                // A longer password contributes only its first 8 characters, and a shorter one
                // leaves trailing zero bytes.
                Array.Copy(key, iv, Math.Min(key.Length, 16));
                RijndaelManaged RMCrypto = new RijndaelManaged();

                // The same 16-byte array serves as both key and IV, so the key is 128 bits;
                // RijndaelManaged defaults to CBC mode with PKCS7 padding.
                ICryptoTransform encryptor = RMCrypto.CreateEncryptor(iv, iv);
                // The output file is created or truncated before the input is opened, so a missing
                // input still leaves an empty output file.
                using (FileStream fs = new FileStream(outputFile, FileMode.Create))
                using (CryptoStream cryptostream = new CryptoStream(fs, encryptor, CryptoStreamMode.Write))
                using (FileStream fr = new FileStream(inputFile, FileMode.Open))
                {
                    int data;
                    // The copy is byte by byte; disposing the CryptoStream at the end of the using
                    // block writes the final padded block.
                    while ((data = fr.ReadByte()) != -1)
                        cryptostream.WriteByte((byte)data);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("加密文件时出错: " + ex.Message);
            }
        }

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="inputFile">原始文件路径</param>
        /// <param name="outputFile">解密后文件路径</param>
        public static void DecryptFile(string inputFile, string outputFile)
        {
            try
            {
                UnicodeEncoding ByteConverter = new UnicodeEncoding();
                byte[] key = ByteConverter.GetBytes(dbfilepassword);

                byte[] iv = new byte[16];
                Array.Copy(key, iv, Math.Min(key.Length, 16));
                RijndaelManaged RMCrypto = new RijndaelManaged();
                // Key and IV must be derived exactly as in EncryptFile for the padding to check
                // out when the last block is read.
                ICryptoTransform decryptor = RMCrypto.CreateDecryptor(iv, iv);
                using (FileStream fr = new FileStream(inputFile, FileMode.Open))
                using (CryptoStream cs = new CryptoStream(fr, decryptor, CryptoStreamMode.Read))
                using (FileStream fs = new FileStream(outputFile, FileMode.Create))
                {
                    int data;
                    // A wrong password usually surfaces at the final block as a padding error,
                    // which is reported only as the fixed message below.
                    while ((data = cs.ReadByte()) != -1)
                        fs.WriteByte((byte)data);
                }
            }
            catch (Exception)
            {
                throw new Exception("解密文件时出错");
            }
        }

        /// <summary>
        /// 删除已有文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void FileDelete(string filePath)
        {
            try
            {
                // File.Delete does not throw when the file is already absent, so that case passes
                // silently.
                File.Delete(filePath);
            }
            catch (Exception)
            {
                throw new Exception("删除文件出错");
            }
        }

        /// <summary>
        /// 创建文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        public static void FileCreate(string filePath)
        {
            try
            {
                // Closing the stream returned by File.Create releases the handle at once; an
                // existing file is truncated to zero length.
                File.Create(filePath).Close();
            }
            catch (Exception)
            {
                throw new Exception("创建文件出错");
            }
        }
    }
}
