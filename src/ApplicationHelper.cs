/*
 * Provides small WinForms utilities: a check of whether the current Windows identity holds the
 * Administrator role, a window-title setter built from the executing assembly's title and file
 * version, a fitter for combo-box drop-down width, and read/write access to appSettings in the
 * executable's configuration file. The two settings methods depend on each other. Read_keyValue
 * falls back to Write_keyValue to seed a missing or blank key with "0", so a read can also write
 * the config file. The admin check and the title setter rethrow failures as plain Exceptions with
 * a prefixed message, while the width fitter swallows every error.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Principal;
using System.Configuration;
using System.Diagnostics;
using System.Reflection;

namespace HelperDLL
{
    public class ApplicationHelper
    {
        /// <summary>
        /// 检查软件是否成功获得管理员权限
        /// </summary>
        /// <returns>true: 成功; false: 失败</returns>
        public static Boolean IsRunningAsAdministrator()
        {
            Boolean returnvalue;
            try
            {
                WindowsPrincipal pricipal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                // Under UAC, an unelevated process run by an administrator account reports false
                // here, because its filtered token does not carry the role.
                returnvalue = pricipal.IsInRole(WindowsBuiltInRole.Administrator) ? true : false;
            }
            catch (Exception ex)
            {
                // Only the message text of the caught exception is kept; it is not attached as
                // InnerException.
                throw new Exception("获取权限出错: " + ex.Message);
            }
            return returnvalue;
        }

        /// <summary>
        /// 设置窗体标题
        /// </summary>
        /// <param name="form">窗体实例</param>
        public void SetFormText(Form form)
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly(); // 获得当前代码执行程序集
                // GetExecutingAssembly is the assembly holding this code, so the version and title
                // come from this helper library rather than from the host executable.
                FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(assembly.Location);
                string strVersion = fileVersion.FileVersion; // 获得文件版本
                // When the assembly has no AssemblyTitleAttribute, this returns null and the next
                // line throws, which the catch below rewraps.
                AssemblyTitleAttribute attribute = (AssemblyTitleAttribute)Attribute.GetCustomAttribute(
                    Assembly.GetExecutingAssembly(), typeof(AssemblyTitleAttribute), false);
                form.Text = attribute.Title + " v" + strVersion;
            }
            catch (Exception ex)
            {
                throw new Exception("设置窗口标题出错: " + ex.Message);
            }
        }

        /// <summary>
        /// 调整ComboBox或ToolStripComboBox控件下拉列表框的宽度
        /// </summary>
        /// <param name="comboBox">ComboBox或ToolStripComboBox控件</param>
        public void AdjustComboBoxDropDownListWidth(Object comboBox)
        {
            Graphics graphics = null;
            Font font = null;

            try
            {
                // 获取ComboBox或ToolStripComboBox控件
                System.Windows.Forms.ComboBox cmb = null;
                // A ToolStripComboBox is unwrapped to its hosted ComboBox; any other argument type
                // returns without changing anything.
                if (comboBox is System.Windows.Forms.ComboBox) cmb = (System.Windows.Forms.ComboBox)comboBox;
                else if (comboBox is System.Windows.Forms.ToolStripComboBox) cmb = ((System.Windows.Forms.ToolStripComboBox)comboBox).ComboBox;
                else return;

                // 初始化
                int maxWidth = cmb.Width, temp = 0;
                // The Graphics is needed only for measuring text in the control's context and is
                // disposed in finally, even when measuring throws.
                graphics = cmb.CreateGraphics();
                font = cmb.Font;

                // 循环比较获取下拉列表框需要的最大宽度
                int vertScrollBarWidth = (cmb.Items.Count > cmb.MaxDropDownItems) ? SystemInformation.VerticalScrollBarWidth : 0;
                // Null items are skipped; every other item is measured by its trimmed ToString
                // text.
                foreach (object obj in cmb.Items)
                {
                    if (obj != null)
                    {
                        // The float width is truncated, and the scrollbar width is added when
                        // there are more items than MaxDropDownItems, since the list then shows a
                        // scrollbar. With a 120.7 px item, 20 items, MaxDropDownItems 8 and a 17
                        // px scrollbar, temp is 137.
                        temp = (int)graphics.MeasureString(obj.ToString().Trim(), font).Width + vertScrollBarWidth;
                        // maxWidth starts at the control's own width, so the drop-down never
                        // becomes narrower than the box itself.
                        if (maxWidth < temp)
                        {
                            maxWidth = temp;
                        }
                    }
                }
                cmb.DropDownWidth = maxWidth;
            }
            catch
            {

            }
            finally
            {
                // Dispose of graphics object
                if (graphics != null) graphics.Dispose();
            }
        }

        /// <summary>
        /// 获取程序配置文件
        /// </summary>
        /// <param name="keyName">键名</param>
        /// <returns>键值</returns>
        public static String Read_keyValue(String keyName)
        {
            // "0" is the fallback for every failure path below.
            string keyValueString = "0";
            string exePath = Application.ExecutablePath;
            //打开程序配置文件 
            Configuration config = ConfigurationManager.OpenExeConfiguration(exePath);
            // The settings indexer yields null for an absent key, so reading Value then throws and
            // lands in the catch, which seeds the key.
            try
            {
                //读取配置文件
                keyValueString = config.AppSettings.Settings[keyName].Value;
                // A blank stored value is replaced by "0" on disk as well as in the returned
                // result.
                if (keyValueString == "")
                {
                    Write_keyValue(keyName, "0");
                    return "0";
                }
                else
                {
                    return keyValueString;
                }
            }
            catch
            {
                // If Write_keyValue itself fails here, that exception escapes, because it is
                // thrown from inside the catch.
                Write_keyValue(keyName, "0");
                return "0";

            }
        }

        /// <summary>
        /// 写入程序配置文件
        /// </summary>
        /// <param name="keyName">键名</param>
        /// <param name="keyValue">键值</param>
        public static void Write_keyValue(String keyName, String keyValue)
        {
            string exePath = Application.ExecutablePath;
            //打开程序配置文件 
            Configuration config = ConfigurationManager.OpenExeConfiguration(exePath);
            // Any existing entry with this name is removed first, so the Add below creates a
            // single fresh entry.
            foreach (string str in config.AppSettings.Settings.AllKeys)
            {
                if (str == keyName)
                {
                    config.AppSettings.Settings.Remove(str);
                }
            }
            //写入指定的值 
            config.AppSettings.Settings.Add(keyName, keyValue);
            // Modified mode writes only the settings that changed.
            config.Save(ConfigurationSaveMode.Modified);
            // Refreshing the section makes later ConfigurationManager.AppSettings reads load the
            // saved values instead of cached ones.
            ConfigurationManager.RefreshSection("appSettings");
        }

    }
}
