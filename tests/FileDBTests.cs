/*
 * Exercises FileDB's file encryption, creation and deletion inside a per-test temporary directory,
 * which the constructor creates and Dispose removes with its contents. The tests pin the exception
 * messages FileDB throws. One test temporarily swaps the static DBFilePassword.
 */
using System;
using System.IO;
using System.Linq;
using HelperDLL;
using Xunit;

namespace HelperDLL.Tests
{
    public class FileDBTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public FileDBTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(dir, name);
        }

        [Fact]
        public void EncryptThenDecrypt_GivesBackSameBytes()
        {
            // Bytes follow n*7 wrapped to a byte, so the input is not uniform. Only the first 1000
            // encrypted bytes are compared, since the encrypted file may be longer.
            byte[] plain = Enumerable.Range(0, 1000).Select(n => (byte)(n * 7)).ToArray();
            File.WriteAllBytes(PathOf("plain"), plain);
            FileDB.EncryptFile(PathOf("plain"), PathOf("enc"));
            Assert.NotEqual(plain, File.ReadAllBytes(PathOf("enc")).Take(plain.Length).ToArray());
            FileDB.DecryptFile(PathOf("enc"), PathOf("dec"));
            Assert.Equal(plain, File.ReadAllBytes(PathOf("dec")));
        }

        [Fact]
        public void WrongPasswordOrMissingInput_ThrowsOwnMessage()
        {
            File.WriteAllText(PathOf("plain"), "多段数据");
            FileDB.EncryptFile(PathOf("plain"), PathOf("enc"));
            string password = FileDB.DBFilePassword;
            // The password is static state, so it is restored in finally; otherwise later tests
            // would decrypt with the wrong password.
            FileDB.DBFilePassword = "other";
            try
            {
                Exception ex = Assert.Throws<Exception>(() => FileDB.DecryptFile(PathOf("enc"), PathOf("dec")));
                Assert.Equal("解密文件时出错", ex.Message);
            }
            finally
            {
                FileDB.DBFilePassword = password;
            }
            Exception missing = Assert.Throws<Exception>(() => FileDB.EncryptFile(PathOf("none"), PathOf("enc2")));
            // The encrypt message is checked only by its prefix, unlike the exact decrypt message.
            Assert.StartsWith("加密文件时出错: ", missing.Message);
        }

        [Fact]
        public void FileCreateThenFileDelete()
        {
            FileDB.FileCreate(PathOf("db"));
            File.WriteAllText(PathOf("db"), "x"); // 创建后文件不应仍被占用
            FileDB.FileDelete(PathOf("db"));
            Assert.False(File.Exists(PathOf("db")));
        }

        [Fact]
        public void BadPath_ThrowsOwnMessage()
        {
            // An empty path makes both calls fail with their own fixed messages.
            Assert.Equal("创建文件出错", Assert.Throws<Exception>(() => FileDB.FileCreate("")).Message);
            Assert.Equal("删除文件出错", Assert.Throws<Exception>(() => FileDB.FileDelete("")).Message);
        }
    }
}
