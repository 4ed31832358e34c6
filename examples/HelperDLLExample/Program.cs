/*
 * Shows MultiControl turning a multi-segment program from a word array into DataGridView rows and
 * back, with command names in two languages. The constructor fills the static command and register
 * tables, builds the form, reads the saved language and unpacks sample into the grid. The Pack
 * button packs the grid back and shows the words. Changing the language packs first, saves the
 * choice, then reloads the grid from the packed words, so edits survive the switch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HelperDLL;

namespace HelperDLLExample
{
    /// <summary>
    /// 示例: 多段数据表格的拆包、封包与界面语言设置
    /// </summary>
    public class MainForm : Form
    {
        // 示例多段程序: 绝对位置 10000, 定速运行 -200, 延时跳转 500ms 目标 0 次数 2, 段落结束
        private ushort[] sample = { 1, 10000, 0, 2, 0xFF38, 3, 500, 0x0200, 4, 0 };

        private readonly MultiControl multiControl = new MultiControl();
        private readonly ApplicationHelper helper = new ApplicationHelper();
        private readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill };
        private readonly ToolStripComboBox language = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };

        public MainForm()
        {
            // CmdList and MBList are static and shared by every MultiControl, so they must be
            // filled before LoadMCData. The codes here match the command words in sample: 2
            // followed by 0xFF38 unpacks as Velocity run -200.
            MultiControl.CmdList.Add(new StructHelper.CmdTable { code = 1, cmdstring = "绝对位置", cmdstring_en = "Absolute run" });
            MultiControl.CmdList.Add(new StructHelper.CmdTable { code = 2, cmdstring = "定速运行", cmdstring_en = "Velocity run" });
            MultiControl.CmdList.Add(new StructHelper.CmdTable { code = 3, cmdstring = "延时跳转", cmdstring_en = "Delay and jump" });
            MultiControl.CmdList.Add(new StructHelper.CmdTable { code = 4, cmdstring = "段落结束", cmdstring_en = "Program end" });
            // Register limits bound the values InverseAnalysis accepts. 0x0139 goes with absolute
            // position and 0x0133 with velocity, so a velocity of 3001 would be rejected.
            MultiControl.MBList.Add(new StructHelper.MBTable { addr = 0x0139, Min = -1000000, Max = 1000000 });
            MultiControl.MBList.Add(new StructHelper.MBTable { addr = 0x0133, Min = -3000, Max = 3000 });

            helper.SetFormText(this);
            Width = 720;
            Height = 480;
            for (int c = 0; c < 6; c++) grid.Columns.Add("Column" + c, c == 1 ? "Command" : "");
            Button pack = new Button { Text = "封包 / Pack", Dock = DockStyle.Bottom };
            pack.Click += (sender, e) => Pack();
            ToolStrip toolStrip = new ToolStrip();
            toolStrip.Items.Add(language);
            // Docking is laid out in reverse of the order controls are added. The toolbar and
            // button claim the top and bottom edges, and the Fill grid takes what is left.
            Controls.Add(grid);
            Controls.Add(pack);
            Controls.Add(toolStrip);

            // Any stored value other than "1" falls back to 0, the Chinese names.
            multiControl.languages = ApplicationHelper.Read_keyValue("languages") == "1" ? 1 : 0;
            multiControl.LoadMCData(sample, grid);
            language.Items.AddRange(new object[] { "中文", "English" });
            // This is set before the SelectedIndexChanged handler is attached, so the initial
            // selection neither runs ChangeLanguage nor rewrites the setting.
            language.SelectedIndex = multiControl.languages;
            helper.AdjustComboBoxDropDownListWidth(language);
            language.SelectedIndexChanged += (sender, e) => ChangeLanguage();
        }

        /// <summary>
        /// 封包表格, 成功时显示数据字
        /// </summary>
        private void Pack()
        {
            List<object> packed = multiControl.InverseAnalysis(grid);
            if (packed != null)
            {
                // packed[0] is the word buffer and packed[1] the number of words used; Take trims
                // the buffer to that count.
                ushort[] words = ((ushort[])packed[0]).Take((int)packed[1]).ToArray();
                MessageBox.Show(string.Join(", ", words));
            }
        }

        /// <summary>
        /// 保存语言设置, 并以新语言重新显示表格
        /// </summary>
        private void ChangeLanguage()
        {
            // Packs while the grid still holds the current edits. If packing fails it returns
            // null, and the grid reloads from the previous sample instead.
            List<object> packed = multiControl.InverseAnalysis(grid);
            ApplicationHelper.Write_keyValue("languages", language.SelectedIndex.ToString());
            multiControl.languages = language.SelectedIndex;
            if (packed != null) sample = (ushort[])packed[0];
            multiControl.LoadMCData(sample, grid);
        }

        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
