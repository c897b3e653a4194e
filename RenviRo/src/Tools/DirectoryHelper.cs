/*
 * Deletes a directory with everything inside it; Directory.Delete throws if the path does not
 * exist.
 */
using System.IO;

namespace RenviRo.Tools
{
    public static class DirectoryHelper
    {
        /// <summary>
        /// 删除文件夹及其中的全部文件
        /// </summary>
        public static void DeleteFolder(string path)
        {
            Directory.Delete(path, true);
        }
    }
}
