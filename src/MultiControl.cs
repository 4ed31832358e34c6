/*
 * Converts a multi-segment motion program between a packed ushort array of up to 512 words and a
 * 64-row DataGridView editor. LoadMCData unpacks words into rows and then calls MCdataUpdate to
 * number segments and decide which parameter cells are editable. InverseAnalysis walks the rows
 * back into words and validates values against MBList ranges found through GetMulitRelevantAddress
 * and GetAddressRange. Commands are matched by Chinese or English display text from CmdList,
 * chosen by languages, so both lists must be filled and languages set before either direction
 * runs. Column 0 holds the segment number, column 1 the command, columns 2–4 parameters, and
 * column 5 is cleared on load.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace HelperDLL
{
    public class MultiControl
    {
        /// <summary>
        /// Shared by all instances. Every function code or display string that reaches this class
        /// must have an entry, because FindIndex returns -1 for a miss and indexing with -1 throws.
        /// </summary>
        public static List<StructHelper.CmdTable> CmdList = new List<StructHelper.CmdTable>();
        /// <summary>
        /// Also shared; supplies the Min/Max limits that InverseAnalysis checks, keyed by register
        /// address.
        /// </summary>
        public static List<StructHelper.MBTable> MBList = new List<StructHelper.MBTable>();
        /// <summary>
        /// 0 selects the Chinese cmdstring; any other value selects cmdstring_en, for lookups and
        /// for the message text alike.
        /// </summary>
        public int languages = 0;

        /// <summary>
        /// Used both as the number of grid rows and as the maximum number of commands unpacked.
        /// </summary>
        private int Multimaxcount = 64;

        /// <summary>
        /// 多段数据填表显示
        /// </summary>
        private void MCdataUpdate(DataGridView DGV)
        {
            // pcount is the segment number written into column 0. It advances after each "Program
            // end" row, so rows up to and including the first end row show 0, the rows after it
            // show 1, and so on.
            int pcount = 0;
            int exit = 0;
            //逐行检查多段表格中各行数据
            for (int i = 0; i < DGV.Rows.Count; i++)
            {
                if ((DGV.Rows[i].Cells[1].Value != null) && (exit == 0))
                {
                    string cmdstr = DGV.Rows[i].Cells[1].Value.ToString();
                    // The lookup goes through the active language's string, so a row typed in the
                    // other language is not found.
                    int cmdindex = CmdList.FindIndex(M => (languages == 0 ? M.cmdstring : M.cmdstring_en) == cmdstr);
                    StructHelper.CmdTable cmdtable = CmdList[cmdindex];
                    DGV.Rows[i].Cells[0].Value = pcount.ToString();
                    // The number is written before the increment, so an end row still carries its
                    // own segment's number.
                    if (DGV.Rows[i].Cells[1].Value.ToString() == "段落结束" || cmdstr == "Program end") pcount++;
                    // Delay and jump takes three parameters, all unlocked, and blanks are
                    // defaulted to "0" so the later packing has text to parse.
                    if ((cmdstr == "延时跳转") || (cmdstr == "Delay and jump"))
                    {
                        DGV.Rows[i].Cells[2].ReadOnly = false;
                        DGV.Rows[i].Cells[2].Style.BackColor = System.Drawing.Color.White;
                        if (DGV.Rows[i].Cells[2].Value == null) DGV.Rows[i].Cells[2].Value = "0";
                        DGV.Rows[i].Cells[3].ReadOnly = false;
                        DGV.Rows[i].Cells[3].Style.BackColor = System.Drawing.Color.White;
                        if (DGV.Rows[i].Cells[3].Value == null) DGV.Rows[i].Cells[3].Value = "0";
                        DGV.Rows[i].Cells[4].ReadOnly = false;
                        DGV.Rows[i].Cells[4].Style.BackColor = System.Drawing.Color.White;
                        if (DGV.Rows[i].Cells[4].Value == null) DGV.Rows[i].Cells[4].Value = "0";
                    }
                    else if ((cmdstr == "循环跳转") || (cmdstr == "Loop and jump"))
                    {
                        DGV.Rows[i].Cells[2].ReadOnly = false;
                        DGV.Rows[i].Cells[2].Style.BackColor = System.Drawing.Color.White;
                        if (DGV.Rows[i].Cells[2].Value == null) DGV.Rows[i].Cells[2].Value = "0";
                        DGV.Rows[i].Cells[3].ReadOnly = false;
                        DGV.Rows[i].Cells[3].Style.BackColor = System.Drawing.Color.White;
                        if (DGV.Rows[i].Cells[3].Value == null) DGV.Rows[i].Cells[3].Value = "0";
                        DGV.Rows[i].Cells[4].ReadOnly = true;
                        DGV.Rows[i].Cells[4].Style.BackColor = System.Drawing.Color.LightGray;
                        DGV.Rows[i].Cells[4].Value = null;
                    }
                    else if ((cmdstr == "减速停止") || (cmdstr == "Stop") || (cmdstr == "紧急停止") || (cmdstr == "E-Stop") || (cmdstr == "段落结束") || (cmdstr == "Program end"))
                    {
                        DGV.Rows[i].Cells[2].ReadOnly = true;
                        DGV.Rows[i].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                        DGV.Rows[i].Cells[2].Value = null;
                        DGV.Rows[i].Cells[3].ReadOnly = true;
                        DGV.Rows[i].Cells[3].Style.BackColor = System.Drawing.Color.LightGray;
                        DGV.Rows[i].Cells[3].Value = null;
                        DGV.Rows[i].Cells[4].ReadOnly = true;
                        DGV.Rows[i].Cells[4].Style.BackColor = System.Drawing.Color.LightGray;
                        DGV.Rows[i].Cells[4].Value = null;
                    }
                    else
                    {
                        // Every other command takes exactly one parameter in column 2.
                        DGV.Rows[i].Cells[2].ReadOnly = false;
                        DGV.Rows[i].Cells[2].Style.BackColor = System.Drawing.Color.White;
                        if (DGV.Rows[i].Cells[2].Value == null) DGV.Rows[i].Cells[2].Value = "0";
                        DGV.Rows[i].Cells[3].ReadOnly = true;
                        DGV.Rows[i].Cells[3].Style.BackColor = System.Drawing.Color.LightGray;
                        DGV.Rows[i].Cells[3].Value = null;
                        DGV.Rows[i].Cells[4].ReadOnly = true;
                        DGV.Rows[i].Cells[4].Style.BackColor = System.Drawing.Color.LightGray;
                        DGV.Rows[i].Cells[4].Value = null;
                    }
                }
                else if (DGV.Rows[i].Cells[1].Value == null)
                {
                    // A row with no command is fully locked, which matches where InverseAnalysis
                    // stops packing.
                    DGV.Rows[i].Cells[2].ReadOnly = true;
                    DGV.Rows[i].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                    DGV.Rows[i].Cells[2].Value = null;
                    DGV.Rows[i].Cells[3].ReadOnly = true;
                    DGV.Rows[i].Cells[3].Style.BackColor = System.Drawing.Color.LightGray;
                    DGV.Rows[i].Cells[3].Value = null;
                    DGV.Rows[i].Cells[4].ReadOnly = true;
                    DGV.Rows[i].Cells[4].Style.BackColor = System.Drawing.Color.LightGray;
                    DGV.Rows[i].Cells[4].Value = null;
                }
                else
                {
                    DGV.Rows[i].Cells[0].Value = "";
                    exit = 1;
                }
            }
        }


        /// <summary>
        /// 多段数据拆包
        /// </summary>
        public void LoadMCData(ushort[] MultiControlData, DataGridView DGV)
        {
            // Rebuilding the grid with all parameter columns locked and grey sets the baseline;
            // MCdataUpdate then unlocks cells per command.
            DGV.Rows.Clear();
            DGV.Rows.Add(Multimaxcount);
            for (int k = 0; k < DGV.Rows.Count; k++)
            {
                // The row header shows the zero-based row index.
                DGV.Rows[k].HeaderCell.Value = k.ToString();
                DGV.Rows[k].Cells[0].ReadOnly = true;
                DGV.Rows[k].Cells[2].ReadOnly = true;
                DGV.Rows[k].Cells[2].Style.BackColor = System.Drawing.Color.LightGray;
                DGV.Rows[k].Cells[3].ReadOnly = true;
                DGV.Rows[k].Cells[3].Style.BackColor = System.Drawing.Color.LightGray;
                DGV.Rows[k].Cells[4].ReadOnly = true;
                DGV.Rows[k].Cells[4].Style.BackColor = System.Drawing.Color.LightGray;
            }
            int i = 0;
            int j = 0;
            int psum = 0;
            int psumend = 0;
            // i is the word cursor and j the row index. The loop ends at 512 words, at 64 rows, or
            // at a zero function word, which marks the end of the program.
            for (; i < 512 && j < Multimaxcount; j++)
            {
                string param1 = null, param2 = null, param3 = null, cmdstr = null;
                ushort func = MultiControlData[i++];
                if (func == 0)
                {
                    break;
                }
                // Codes are matched numerically here, unlike the text matching used elsewhere.
                int cmdindex = CmdList.FindIndex(M => M.code == func);
                StructHelper.CmdTable cmdtable = CmdList[cmdindex];
                cmdstr = languages == 0 ? cmdtable.cmdstring : cmdtable.cmdstring_en;
                // These values span two words, low word first. The words 0x86A0 and 0x0001 give
                // 0x186A0 = 100000, and 0xFFFF twice gives -1, because the high word shifts into
                // the sign bit.
                if (cmdstr == "绝对位置" || cmdstr == "Absolute run" || cmdstr == "相对位置" || cmdstr == "Relative run" || cmdstr == "设定位置" || cmdstr == "Set position" || cmdstr == "原点偏移量" || cmdstr=="Set HM offset" || cmdstr == "到位脉冲宽度" || cmdstr == "Set in-position range")
                {
                    int data = MultiControlData[i++];
                    data += (MultiControlData[i++] << 16);
                    param1 = data.ToString();
                }
                else if (cmdstr == "延时跳转" || cmdstr == "Delay and jump")
                {
                    // The first word is param1. The second word packs param2 in its low byte and
                    // param3 in its high byte, so 0x0305 gives param2 5 and param3 3.
                    param1 = MultiControlData[i++].ToString();
                    int data = MultiControlData[i++];
                    param2 = ((data) & 0xFF).ToString();
                    param3 = ((data >> 8) & 0xFF).ToString();
                }
                else if (cmdstr == "循环跳转" || cmdstr == "Loop and jump")
                {
                    // Only the low byte of the first word is kept for param1; the second word is
                    // shown whole.
                    int data = MultiControlData[i++] & 0xFF;
                    param1 = data.ToString();
                    param2 = MultiControlData[i++].ToString();
                }
                else if (cmdstr == "段落结束" || cmdstr == "Program end")
                {
                    // The flag defers the segment increment until after this row's number has been
                    // written below.
                    psumend = 1;
                }
                else if (cmdstr == "减速停止" || cmdstr == "Stop" || cmdstr == "紧急停止" || cmdstr == "E-Stop")
                {
                }
                else if (cmdstr == "定速运行" || cmdstr == "Velocity run")
                {
                    // Velocity run is a signed 16-bit value, so 0xFFF6 is shown as -10.
                    param1 = ((short)MultiControlData[i++]).ToString();
                }
                else
                { 
                    // All remaining commands carry one unsigned word.
                    param1 = MultiControlData[i++].ToString(); 
                }
                // cmdstr is null only when the matched CmdList entry has no text for the active
                // language, and unpacking then stops.
                if (cmdstr != null)
                {
                    DGV.Rows[j].Cells[0].Value = psum.ToString();
                    if (psumend == 1)
                    {
                        psumend = 0;
                        psum++;
                    }
                    DGV.Rows[j].Cells[1].Value = cmdstr;
                    DGV.Rows[j].Cells[2].Value = param1;
                    DGV.Rows[j].Cells[3].Value = param2;
                    DGV.Rows[j].Cells[4].Value = param3;
                    DGV.Rows[j].Cells[5].Value = null;
                }
                else break; 
            }
            MCdataUpdate(DGV);
        }

        /// <summary>
        /// Maps a display string in either language to the register address whose MBList entry
        /// supplies its limits. Jump, stop and end commands, and any unmatched text, get 0.
        /// </summary>
        public ushort GetMulitRelevantAddress(string CommendString)
        {
            ushort addr = 0;

            if (CommendString == "绝对位置" || CommendString == "相对位置" || CommendString == "设定位置" ||
                CommendString == "Absolute run" || CommendString == "Relative run" || CommendString == "Set position")
                addr = 0x0139; //放在最前面,确保最先响应.
            else if (CommendString == "原点偏移量" || CommendString == "Set HM offset")
                addr = 0x0137;
            else if (CommendString == "到位脉冲宽度" || CommendString == "Set in-position range")
                addr = 0x013B;
            else if (CommendString == "设置启动速度" || CommendString == "Set start velocity")
                addr = 0x012D;
            else if (CommendString == "设置停止速度" || CommendString == "Set stop velocity")
                addr = 0x012E;
            else if (CommendString == "设置位置速度" || CommendString == "Set pos.velocity")
                addr = 0x0132;
            else if (CommendString == "定速运行" || CommendString == "Velocity run")
                addr = 0x0133;
            else if (CommendString == "设置加速度" || CommendString == "Set acceleration")
                addr = 0x012F;
            else if (CommendString == "设置减速度" || CommendString == "Set deceleration")
                addr = 0x0130;
            else if (CommendString == "正向推力设定" || CommendString == "Set forward torque")
                addr = 0x011B;
            else if (CommendString == "反向推力设定" || CommendString == "Set backward torque")
                addr = 0x011C;
            else if (CommendString == "设定控制模式" || CommendString == "Set control mode")
                addr = 0x0128;
            else if (CommendString == "返回原点" || CommendString == "Homing run")
                addr = 0x0131;
            else if (CommendString == "回原点速度" || CommendString == "Set HM.approach velocity")
                addr = 0x0135;
            else if (CommendString == "原点接近速度" || CommendString == "Set HM.creep velocity")
                addr = 0x0136;
            else if (CommendString == "通用端口输出" || CommendString == "Set controllable output")
                addr = 0x01AE;

            return addr;
        }

        /// <summary>
        /// 多段数据封包
        /// </summary>
        public List<object> InverseAnalysis(DataGridView DGV)
        {
            // Returns a list holding the 512-word array and the used word count, or null after
            // selecting the offending row and showing a message. Packing stops at the first row
            // with no command, and the terminating 0 written there is included in the count.
            List<object> returnvalue = new List<object>();
            ushort[] MultiData = new ushort[512];
            int MultDataCount = 0;
            int valueOtherLimit = 0;
            int k = 0, num = 0;
            ushort a = 0, b = 0, c = 0;

            // With all 64 rows filled, no terminator is written; at most 3 words per row gives 192
            // words, so the rest of the array stays zero.
            for (; k < DGV.Rows.Count; k++)
            {
                int cmdindex = 0;
                ushort funccode = 0;
                if (DGV.Rows[k].Cells[1].Value == null)
                {
                    MultiData[MultDataCount++] = 0;
                    break;
                }
                string cmdstr = DGV.Rows[k].Cells[1].Value.ToString();
                if (languages == 0) cmdindex = CmdList.FindIndex(M => M.cmdstring == cmdstr);
                else cmdindex = CmdList.FindIndex(M => M.cmdstring_en == cmdstr);
                StructHelper.CmdTable cmdtable = CmdList[cmdindex];
                funccode = cmdtable.code;
                // When no MBList entry matches an address, List.Find returns a zeroed MBTable
                // because it is a struct, giving the range [0, 0]. The jump and stop branches
                // never consult it.
                ushort address = GetMulitRelevantAddress(cmdstr);
                long[] addressrange = GetAddressRange(address);

                if (cmdstr == "绝对位置" || cmdstr == "Absolute run" || cmdstr == "相对位置" || cmdstr == "Relative run" || cmdstr == "设定位置" || cmdstr == "Set position" || cmdstr == "原点偏移量" || cmdstr == "Set HM offset" || cmdstr == "到位脉冲宽度" || cmdstr == "Set in-position range")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        // A parse failure and an out-of-range value both set the same flag, which
                        // is reported after the row's words are written.
                        num = System.Convert.ToInt32(valuestr);
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }
                    if(addressrange!=null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;

                    // The low word goes first, mirroring LoadMCData, so -1 is stored as 0xFFFF,
                    // 0xFFFF.
                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num & 0xFFFF);
                    MultiData[MultDataCount++] = (ushort)((num >> 16) & 0xFFFF);
                }
                else if (cmdstr == "定速运行" || cmdstr == "Velocity run")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        // ToInt16 accepts -32768..32767. A negative value is stored in two's
                        // complement, so -10 becomes 0xFFF6 and reads back as -10.
                        num = System.Convert.ToInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "返回原点" || cmdstr == "Homing run")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        // Homing run also uses a signed 16-bit parameter.
                        num = System.Convert.ToInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "设置启动速度" || cmdstr == "Set start velocity" || cmdstr == "设置停止速度" || cmdstr == "Set stop velocity"
                    || cmdstr == "设置位置速度" || cmdstr == "Set pos.velocity" || cmdstr == "回原点速度" || cmdstr == "Set HM.approach velocity" || cmdstr == "原点接近速度" || cmdstr == "Set HM.creep velocity")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        // ToUInt16 throws OverflowException for negative values or values above
                        // 65535, which counts as a format error.
                        num = System.Convert.ToUInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "正向推力设定" || cmdstr == "Set forward torque" || cmdstr == "反向推力设定" || cmdstr == "Set backward torque")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        num = System.Convert.ToUInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "设定控制模式" || cmdstr == "Set control mode")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        num = System.Convert.ToUInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "设置加速度" || cmdstr == "Set acceleration" || cmdstr == "设置减速度" || cmdstr == "Set deceleration")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        num = System.Convert.ToUInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "延时跳转" || cmdstr == "Delay and jump")
                {
                    string param1 = DGV.Rows[k].Cells[2].Value.ToString();
                    string param2 = DGV.Rows[k].Cells[3].Value.ToString();
                    string param3 = DGV.Rows[k].Cells[4].Value.ToString();

                    try
                    {
                        // b must be 0..64 or 255. c is masked to its low byte when packed below,
                        // so 300 is stored as 44 without being flagged.
                        a = System.Convert.ToUInt16(param1);
                        b = System.Convert.ToUInt16(param2);
                        if (b > 64 && b != 0xFF) valueOtherLimit = 1;
                        c = System.Convert.ToUInt16(param3);
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                        c = 0;
                        b = 0;
                        a = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = a;
                    // With b 5 and c 3, the packed word is 0x0305, matching the unpacking in
                    // LoadMCData.
                    num = (((c & 0xFF) << 8) | (b & 0xFF));
                    MultiData[MultDataCount++] = (ushort)(num & 0xFFFF);
                }
                else if (cmdstr == "循环跳转" || cmdstr == "Loop and jump")
                {
                    string param1 = DGV.Rows[k].Cells[2].Value.ToString();
                    string param2 = DGV.Rows[k].Cells[3].Value.ToString();

                    try
                    {
                        a = System.Convert.ToUInt16(param1);
                        // The first loop parameter is limited to 0..64; the second may be any
                        // ushort.
                        if (a > 64) valueOtherLimit = 1;
                        b = System.Convert.ToUInt16(param2);
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                        c = 0;
                        b = 0;
                        a = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = a;
                    MultiData[MultDataCount++] = b;

                }
                else if (cmdstr == "通用端口输出" || cmdstr == "Set controllable output")
                {
                    string valuestr = DGV.Rows[k].Cells[2].Value.ToString();
                    try
                    {
                        num = System.Convert.ToUInt16(valuestr);
                        if (addressrange != null) if (num < addressrange[0] || num > addressrange[1]) valueOtherLimit = 1;
                    }
                    catch
                    {
                        valueOtherLimit = 1;
                        num = 0;
                    }

                    MultiData[MultDataCount++] = funccode;
                    MultiData[MultDataCount++] = (ushort)(num);
                }
                else if (cmdstr == "减速停止" || cmdstr == "Stop" || cmdstr == "紧急停止" || cmdstr == "E-Stop" || cmdstr == "段落结束" || cmdstr == "Program end")
                {
                    // Commands without parameters take a single word.
                    MultiData[MultDataCount++] = funccode;
                }
                else
                {
                    // A command known to CmdList but handled by no branch above packs as 0, which
                    // LoadMCData reads as the end of the program.
                    MultiData[MultDataCount++] = 0;
                }
                // The check runs after each row, so the first invalid row is the one selected and
                // reported.
                if (valueOtherLimit == 1)
                {
                    DGV.ClearSelection();
                    DGV.Rows[k].Selected = true;
                    // The wait cursor is reset before the modal message so the user gets a normal
                    // pointer.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    if (languages == 0) System.Windows.Forms.MessageBox.Show("多段数据格式错误或超范围，请重新检查");
                    else System.Windows.Forms.MessageBox.Show("Multi-segment data is malformed or out of range, please recheck");
                    return null;
                }
            }
            returnvalue.Add(MultiData);
            returnvalue.Add(MultDataCount);
            return returnvalue;
        }

        public long[] GetAddressRange(ushort Address)
        {
            // The result is always a fresh two-element array of Min and Max; an unknown address
            // yields zeros, as described at the call site.
            long[] returnvalue = new long[2];
            StructHelper.MBTable MB = MBList.Find(M => M.addr == Address);
            returnvalue[0] = MB.Min;
            returnvalue[1] = MB.Max;
            return returnvalue;
        }



    }
}
