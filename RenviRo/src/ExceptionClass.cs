/*
 * Formats an exception as a header, timestamp, type, message and stack trace, and appends text to
 * a per-day file in the Log folder under the program directory.
 */
using System;
using System.IO;

namespace RenviRo
{
    /// <summary>
    /// 异常日志：写入程序目录 Log\yyyyMMdd.txt
    /// </summary>
    public static class ExceptionClass
    {
        public static string GetExceptionMsg(Exception ex, string header)
        {
            return header + "时间：" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\r\n"
                + "异常类型：" + ex.GetType().FullName + "\r\n"
                + "异常信息：" + ex.Message + "\r\n"
                + "堆栈信息：" + ex.StackTrace + "\r\n";
        }

        public static void WriteException(string msg)
        {
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(dir);
                // Only IOException is swallowed; other failures, such as denied access, still
                // propagate to the caller.
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".txt"), msg + "\r\n");
            }
            catch (IOException)
            {
            }
        }
    }
}
