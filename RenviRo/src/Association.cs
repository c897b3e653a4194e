/*
 * Registers the .lbl extension for the current user under HKCU\Software\Classes, using a ProgID
 * built from Global.AppName whose icon and open command point at the running executable. It then
 * notifies the shell so Explorer refreshes the association. CreateSubKey opens keys that already
 * exist, so repeated calls overwrite the same values.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace RenviRo
{
    /// <summary>
    /// 文件关联：双击标签文件（.lbl）时用本程序打开
    /// </summary>
    public class Association
    {
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_IDLIST = 0;

        [DllImport("shell32.dll")]
        private static extern void SHChangeNotify(int eventId, int flags, IntPtr item1, IntPtr item2);

        /// <summary>
        /// 在 HKCU\Software\Classes 下注册扩展名和打开命令（"exe" "%1"）
        /// </summary>
        public void SelfCreateAssociation()
        {
            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            string progId = Global.AppName + ".lbl";
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\.lbl"))
            {
                key.SetValue("", progId);
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + progId + @"\DefaultIcon"))
            {
                key.SetValue("", "\"" + exePath + "\",0");
            }
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\Classes\" + progId + @"\shell\open\command"))
            {
                // Both paths are quoted so that paths containing spaces reach the program as
                // single arguments.
                key.SetValue("", "\"" + exePath + "\" \"%1\"");
            }
            SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
        }
    }
}
