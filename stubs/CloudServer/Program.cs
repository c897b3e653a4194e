// Stand-in for the vendor cloud API: starts ApiServer on http://localhost:<port>/ (default 8642, as in RenviRo's App.config).
using System;
using System.IO;

namespace CloudServer
{
    internal static class Program
    {
        /// <summary>
        /// CloudServer.exe [端口]：目录数据读自 Data\，上传的文件和模板存于 Uploads\
        /// </summary>
        private static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8642;
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            ApiServer server = new ApiServer(Path.Combine(baseDir, "Data"), Path.Combine(baseDir, "Uploads"));
            server.Start("http://localhost:" + port + "/");
            Console.WriteLine("云平台替身已启动：http://localhost:{0}/（回车退出）", port);
            Console.ReadLine();
            server.Stop();
        }
    }
}
