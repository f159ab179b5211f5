/*
 * Runs one upload or download against the insurance web API, chosen by the command-line arguments,
 * and keeps the day's log. Main wires a Program into the CContext as its notifier, so each notify
 * call from the manager is printed and added to context.logFactory. Today's log is loaded before
 * the command runs and persisted after it, so earlier runs' entries are kept.
 */
using System;
using tw.com.fenreren.prescription.tools.NhiAgent.common;
using tw.com.fenreren.prescription.tools.NhiAgent.log;
using tw.com.fenreren.prescription.tools.NhiAgent.nhi;

namespace tw.com.fenreren.prescription.tools.NhiAgent
{
    /// <summary>
    /// The start: runs one typed command, and prints and logs every notification on the way.
    /// </summary>
    public class Program : CAbstractFactory, INotify
    {
        /// <summary>
        /// Needs context to be set first, because it appends the notification to
        /// context.logFactory.
        /// </summary>
        public void notify(String p_strMessage, String p_strDescription)
        {
            Console.WriteLine(p_strMessage + " " + p_strDescription);
            CLog log = new CLog();
            log.name = p_strMessage;
            log.description = p_strDescription;
            context.logFactory.addLog(log);
        }

        /// <summary>
        /// The order matters: program.context and context.notifier are set before any manager call,
        /// so every notification finds a log factory.
        /// </summary>
        public static void Main(string[] args)
        {
            CContext context = new CContext();
            Program program = new Program();
            program.context = context;
            context.notifier = program;
            CNhiWebApiManager manager = context.getNhiWebApiManager();
            context.logFactory.loadByDate(DateTime.Now);
            // Only exact argument counts match: `upload ""` has two arguments and still uploads,
            // with an empty path, while a bad count only prints usage but still persists the log.
            if (args.Length == 2 && args[0] == "upload")
            {
                manager.targetFilePath = args[1];
                manager.upload();
            }
            else if (args.Length == 3 && args[0] == "download")
            {
                manager.opcode = args[1];
                manager.targetFilePath = args[2];
                manager.download();
            }
            else
            {
                Console.WriteLine("usage: NhiAgent upload FILE | NhiAgent download OPCODE FILE");
            }
            context.logFactory.persistant();
        }
    }
}
