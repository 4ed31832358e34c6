/*
 * Checks how MultiControl unpacks a word program into grid rows and packs it back. The static
 * constructor replaces the shared tables with seven commands coded 1 to 7 and three register
 * limits, so every test sees the same lookup. Each test loads Program into a six-column grid, then
 * compares it with Expected or packs it again. Pack runs a timer that closes any message box
 * InverseAnalysis raises and counts it, so invalid cells can be tested without blocking.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using HelperDLL;
using Xunit;

namespace HelperDLL.Tests
{
    public class MultiControlTests
    {
        /// <summary>
        /// 调用者的指令表与寄存器表 (指令码由调用者决定)
        /// </summary>
        static MultiControlTests()
        {
            string[,] names =
            {
                { "绝对位置", "Absolute run" }, { "定速运行", "Velocity run" }, { "延时跳转", "Delay and jump" },
                { "循环跳转", "Loop and jump" }, { "减速停止", "Stop" }, { "段落结束", "Program end" },
                { "设置加速度", "Set acceleration" }
            };
            // Clearing first keeps entries added elsewhere out of the lookup.
            MultiControl.CmdList.Clear();
            for (int n = 0; n < names.GetLength(0); n++)
            {
                MultiControl.CmdList.Add(new StructHelper.CmdTable { code = (ushort)(n + 1), cmdstring = names[n, 0], cmdstring_en = names[n, 1] });
            }
            MultiControl.MBList.Clear();
            MultiControl.MBList.Add(new StructHelper.MBTable { addr = 0x0139, Min = -1000000, Max = 1000000 });
            MultiControl.MBList.Add(new StructHelper.MBTable { addr = 0x0133, Min = -3000, Max = 3000 });
            MultiControl.MBList.Add(new StructHelper.MBTable { addr = 0x012F, Min = 1, Max = 60000 });
        }

        // 绝对位置 -70000, 定速运行 -100, 设置加速度 500, 延时跳转 200 目标 2 次数 3, 段落结束, 循环跳转 目标 0 次数 5, 减速停止, 段落结束
        private static readonly ushort[] Program =
        {
            1, 0xEE90, 0xFFFE, 2, 0xFF9C, 7, 500, 3, 200, 0x0302, 6, 4, 0, 5, 5, 6, 0
        };

        /// <summary>
        /// Columns are segment number, command name and up to three parameters, with null for an
        /// unused parameter. The segment number goes from 0 to 1 after the first Program end. For
        /// example, words 1, 0xEE90, 0xFFFE give -70000, low word first. Words 3, 200, 0x0302 give
        /// delay 200, target 2 from the low byte and count 3 from the high byte.
        /// </summary>
        private static readonly string[,] Expected =
        {
            { "0", "绝对位置", "-70000", null, null },
            { "0", "定速运行", "-100", null, null },
            { "0", "设置加速度", "500", null, null },
            { "0", "延时跳转", "200", "2", "3" },
            { "0", "段落结束", null, null, null },
            { "1", "循环跳转", "0", "5", null },
            { "1", "减速停止", null, null, null },
            { "1", "段落结束", null, null, null }
        };

        private readonly MultiControl multiControl = new MultiControl();
        private readonly DataGridView grid = new DataGridView();

        public MultiControlTests()
        {
            Form form = new Form();
            for (int c = 0; c < 6; c++) grid.Columns.Add("Column" + c, "");
            form.Controls.Add(grid);
        }

        /// <summary>
        /// 封包; 定时器关闭封包时弹出的消息框, 并记下关闭的个数
        /// </summary>
        private List<object> Pack(out int shown)
        {
            int closed = 0;
            Timer timer = new Timer { Interval = 100 };
            // The tick runs inside the modal loop of a shown message box, closing every open form
            // and counting each one.
            timer.Tick += (sender, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().ToList())
                {
                    box.Close();
                    closed++;
                }
            };
            timer.Start();
            List<object> packed = multiControl.InverseAnalysis(grid);
            timer.Stop();
            shown = closed;
            return packed;
        }

        private ushort[] PackedWords()
        {
            List<object> packed = Pack(out int shown);
            // A valid grid must pack without any message.
            Assert.Equal(0, shown);
            return ((ushort[])packed[0]).Take((int)packed[1]).ToArray();
        }

        [Fact]
        public void LoadMCData_UnpacksEachCommandKindIntoGrid()
        {
            multiControl.LoadMCData(Program, grid);
            for (int row = 0; row < Expected.GetLength(0); row++)
            {
                for (int c = 0; c < 5; c++)
                {
                    Assert.Equal(Expected[row, c], (string)grid.Rows[row].Cells[c].Value);
                }
                for (int c = 2; c < 5; c++)
                {
                    DataGridViewCell cell = grid.Rows[row].Cells[c];
                    // Empty parameter cells are read-only and light gray; used ones are editable
                    // and white.
                    Assert.Equal(Expected[row, c] == null, cell.ReadOnly);
                    Assert.Equal(cell.ReadOnly ? Color.LightGray : Color.White, cell.Style.BackColor);
                }
            }
            // The row after the last command has no name, so nothing beyond the eight rows was
            // loaded.
            Assert.Null(grid.Rows[Expected.GetLength(0)].Cells[1].Value);
        }

        [Fact]
        public void InverseAnalysis_PacksGridBackIntoSameWords()
        {
            multiControl.LoadMCData(Program, grid);
            // Packing reproduces every word, including the trailing 0 after the second Program
            // end.
            Assert.Equal(Program, PackedWords());
        }

        [Fact]
        public void EnglishLanguage_LoadsEnglishNamesAndPacksThemBack()
        {
            multiControl.languages = 1;
            multiControl.LoadMCData(Program, grid);
            Assert.Equal("Absolute run", grid.Rows[0].Cells[1].Value);
            Assert.Equal("Program end", grid.Rows[7].Cells[1].Value);
            // English names pack to the same codes as the Chinese ones.
            Assert.Equal(Program, PackedWords());
        }

        [Theory]
        [InlineData(0, 2, "abc")]      // 格式错误
        [InlineData(0, 2, "1000001")]  // 超出寄存器 Max
        [InlineData(3, 3, "65")]       // 延时跳转目标大于 64
        [InlineData(5, 2, "65")]       // 循环跳转目标大于 64
        public void InverseAnalysis_BadValue_ShowsMessageSelectsRowReturnsNull(int row, int column, string value)
        {
            multiControl.LoadMCData(Program, grid);
            grid.Rows[row].Cells[column].Value = value;
            Assert.Null(Pack(out int shown));
            Assert.True(shown > 0);
            // A rejected cell leaves its row selected, and packing returns null, not a partial
            // result.
            Assert.True(grid.Rows[row].Selected);
        }

        [Fact]
        public void InverseAnalysis_DelayJumpTarget255IsAllowed()
        {
            multiControl.LoadMCData(Program, grid);
            grid.Rows[3].Cells[3].Value = "255";
            // Word 9 keeps the count 3 in its high byte and the target in its low byte, so target
            // 255 gives 0x03FF.
            Assert.Equal(0x03FF, PackedWords()[9]);
        }

        [Fact]
        public void GetMulitRelevantAddress_BothLanguagesAndRangeFromMBList()
        {
            Assert.Equal(0x0139, multiControl.GetMulitRelevantAddress("绝对位置"));
            Assert.Equal(0x0139, multiControl.GetMulitRelevantAddress("Absolute run"));
            Assert.Equal(0x0133, multiControl.GetMulitRelevantAddress("Velocity run"));
            // A command with no register, such as Program end, maps to address 0. GetAddressRange
            // returns Min and Max from MBList.
            Assert.Equal(0, multiControl.GetMulitRelevantAddress("Program end"));
            Assert.Equal(new long[] { -3000, 3000 }, multiControl.GetAddressRange(0x0133));
        }
    }
}
