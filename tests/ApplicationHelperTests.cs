/*
 * Checks ApplicationHelper: the administrator test, the form title, combo-box drop-down widths,
 * and reading and writing configuration keys. The key-value test runs this assembly's Program as a
 * child process on a temporary copy, so every read or write hits that copy's .config file and not
 * the test host's. RunChild passes the key and an optional value on the command line. It returns
 * exactly what the child wrote to standard output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using HelperDLL;
using Xunit;

// 窗体与 FileDB.DBFilePassword 都不宜并行测试
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace HelperDLL.Tests
{
    public class ApplicationHelperTests
    {
        private readonly ApplicationHelper helper = new ApplicationHelper();

        [Fact]
        public void IsRunningAsAdministrator_TrueOnlyForRoot()
        {
            // The expected result is true only when the current user name is root.
            Assert.Equal(Environment.UserName == "root", ApplicationHelper.IsRunningAsAdministrator());
        }

        [Fact]
        public void SetFormText_TitlesFormWithLibraryTitleAndVersion()
        {
            Form form = new Form();
            helper.SetFormText(form);
            Assert.Equal("HelperDLL v1.0.0.0", form.Text);
        }

        [Fact]
        public void AdjustComboBoxDropDownListWidth_WidensComboBoxToLongestItem()
        {
            ComboBox comboBox = new ComboBox { Width = 40 };
            comboBox.Items.Add(new string('W', 40));
            helper.AdjustComboBoxDropDownListWidth(comboBox);
            // A 40-character string cannot fit in 40 pixels, so the drop-down must widen past the
            // box.
            Assert.True(comboBox.DropDownWidth > 40);
        }

        [Fact]
        public void AdjustComboBoxDropDownListWidth_ToolStripComboBoxNeverNarrowerThanBox()
        {
            ToolStripComboBox comboBox = new ToolStripComboBox();
            comboBox.ComboBox.Width = 200;
            comboBox.Items.Add("a");
            helper.AdjustComboBoxDropDownListWidth(comboBox);
            // With only a short item the drop-down keeps the box width of 200; a long item then
            // pushes it wider.
            Assert.Equal(200, comboBox.DropDownWidth);
            comboBox.Items.Add(new string('W', 60));
            helper.AdjustComboBoxDropDownListWidth(comboBox);
            Assert.True(comboBox.DropDownWidth > 200);
        }

        /// <summary>
        /// 在临时目录中的本程序集副本上读写配置文件, 不碰测试宿主的 .config
        /// </summary>
        [Fact]
        public void KeyValue_MissingOrEmptyReadsZeroAndWrittenValueReadsBack()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            string exe = Path.Combine(dir, "HelperDLL.Tests.exe");
            string output = AppDomain.CurrentDomain.BaseDirectory;
            // The exe and every dll are copied so the child loads HelperDLL from its own
            // directory.
            File.Copy(Path.Combine(output, "HelperDLL.Tests.exe"), exe);
            foreach (string dll in Directory.GetFiles(output, "*.dll"))
            {
                File.Copy(dll, Path.Combine(dir, Path.GetFileName(dll)));
            }
            try
            {
                // A missing key reads as 0 and is written back to the file with value 0. An empty
                // value written later also reads as 0.
                Assert.Equal("0", RunChild(exe, "languages"));
                Assert.Contains("key=\"languages\" value=\"0\"", File.ReadAllText(exe + ".config"));
                Assert.Equal("1", RunChild(exe, "languages 1"));
                Assert.Equal("1", RunChild(exe, "languages"));
                Assert.Equal("0", RunChild(exe, "languages \"\""));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        private static string RunChild(string exe, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(info))
            {
                // Reading standard output to the end before WaitForExit keeps a full pipe from
                // blocking the child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }

    public static class Program
    {
        /// <summary>
        /// KeyValue 测试的子进程: 有两个参数时先写入键值, 再输出读到的键值
        /// </summary>
        public static void Main(string[] args)
        {
            // With one argument only the read runs; an empty quoted argument still counts as a
            // second argument.
            if (args.Length > 1) ApplicationHelper.Write_keyValue(args[0], args[1]);
            Console.Write(ApplicationHelper.Read_keyValue(args[0]));
        }
    }
}
