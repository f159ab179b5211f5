using System.IO;
using System.Text;

namespace tw.com.fenreren.prescription.tools.NhiAgent.util
{
    public static class CIoUtil
    {
        public static void checkFolder(string p_strPath)
        {
            if (!Directory.Exists(p_strPath))
            {
                Directory.CreateDirectory(p_strPath);
            }
        }

        /// <summary>
        /// The whole text of the file as UTF-8, or "" when the file does not exist.
        /// </summary>
        public static string read(string p_strPath)
        {
            if (!File.Exists(p_strPath))
            {
                return "";
            }
            return File.ReadAllText(p_strPath, Encoding.UTF8);
        }

        public static void flush(string p_strPath, string p_strText)
        {
            File.WriteAllText(p_strPath, p_strText);
        }
    }
}
