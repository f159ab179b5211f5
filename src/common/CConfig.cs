/*
 * Builds the program's folder paths under the executable's startup folder and passes each folder
 * to CIoUtil.checkFolder when constructed. Every path property concatenates onto iv_strRoot, so
 * the paths only mean anything after the constructor has set it. CNhiWebApiManager and CLogFactory
 * read these paths through context.config.
 */
using System.Drawing;
using System.Windows.Forms;
using tw.com.fenreren.prescription.tools.NhiAgent.util;

namespace tw.com.fenreren.prescription.tools.NhiAgent.common
{
    public class CConfig : CAbstractFactory
    {
        private string iv_strRoot = "";        

        public CConfig()
        {
            iv_strRoot = Application.StartupPath;
            // Must run after iv_strRoot is set, because every path it checks is built from it; for
            // example, a root of X gives X\log and X\command\in.
            enviromentCheck();
        }

        private void enviromentCheck()
        {
            //檢查temp目錄
            CIoUtil.checkFolder(pathTemp);
            //檢查log目錄
            CIoUtil.checkFolder(pathLog);
            //檢查歷程目錄
            CIoUtil.checkFolder(pathHistory);
            // These are the parents of the per-day upload history folders that
            // CNhiWebApiManager.upload builds.
            CIoUtil.checkFolder(pathHistory + "\\upload");
            CIoUtil.checkFolder(pathHistory + "\\download");
            //檢查設定目錄
            CIoUtil.checkFolder(pathSetting);
            //檢查命令目錄
            CIoUtil.checkFolder(pathCommand);
            CIoUtil.checkFolder(pathCommand + "\\in");
            CIoUtil.checkFolder(pathCommand + "\\out");
        }

        internal void load()
        {
        }


        public Font font {
            // A new Font is created on every read, so each caller gets its own instance.
            get { return new Font("微軟正黑體", 14); }
        }
        
        public string pathLog {
            get
            {
                return iv_strRoot + "\\log";
            }
        }

        public string pathTemp
        {
            get
            {
                return iv_strRoot + "\\temp";
            }
        }

        public string pathHistory
        {
            get
            {
                return iv_strRoot + "\\history";
            }
        }

        public string pathSetting
        {
            get
            {
                return iv_strRoot + "\\setting";
            }
        }

        public string pathCommand
        {
            get
            {
                return iv_strRoot + "\\command";
            }
        }
    }
}
