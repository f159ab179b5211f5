/*
 * Checks the agent as a process and checks its settings and log round trip. The assembly attribute
 * turns off parallel runs, so the tests that delete and rewrite today's log file and the upload
 * type file run one at a time.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using tw.com.fenreren.prescription.tools.NhiAgent.common;
using tw.com.fenreren.prescription.tools.NhiAgent.log;
using Xunit;

[assembly: Xunit.v3.Parallelization(Mode = Xunit.Sdk.ParallelMode.None)]

namespace tw.com.fenreren.prescription.tools.NhiAgent.Tests
{
    public class CStartTest
    {
        private static string todayLog(CContext p_context)
        {
            // The log file is named by date under config.pathLog, so the tests and Program share
            // one file per day.
            return p_context.config.pathLog + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log";
        }

        [Fact]
        public void uploadWithoutFileIsLoggedByEveryRun()
        {
            File.Delete(todayLog(new CContext()));
            for (int i = 0; i < 2; i++)
            {
                // Each of the two runs uploads an empty path and must print "上傳失敗". Only if each
                // run loads the day's log before persisting does the log end up with 2 such
                // entries instead of 1.
                ProcessStartInfo info = new ProcessStartInfo("mono", "NhiAgent.exe upload \"\"");
                info.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;
                info.UseShellExecute = false;
                info.RedirectStandardOutput = true;
                using (Process process = Process.Start(info))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    Assert.Contains("上傳失敗", output);
                }
            }
            CContext context = new CContext();
            context.logFactory.loadByDate(DateTime.Now);
            Assert.Equal(2, context.logFactory.all.Count(l => l.name == "上傳失敗"));
        }

        [Fact]
        public void uploadTypeFallsBackToA2AndIsReadWithoutLineBreak()
        {
            CContext context = new CContext();
            string path = context.config.pathSetting + "\\upload_type.config";
            File.Delete(path);
            Assert.Equal("A2", context.getNhiWebApiManager().type);
            // A trailing CRLF must be trimmed: "B1\r\n" must read as "B1", while a missing file
            // gives "A2".
            File.WriteAllText(path, "B1\r\n");
            try
            {
                Assert.Equal("B1", new CContext().getNhiWebApiManager().type);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void persistedLogIsLoadedBack()
        {
            CContext context = new CContext();
            File.Delete(todayLog(context));
            context.logFactory.addLog(new CLog { name = "n1", description = "d1" });
            context.logFactory.addLog(new CLog { name = "n2", description = "d2" });
            context.logFactory.persistant();

            CLogFactory factory = new CLogFactory();
            factory.context = context;
            factory.loadByDate(DateTime.Now);
            Assert.Equal(new[] { "n1", "n2" }, factory.all.Select(l => l.name));
            Assert.Equal("d2", factory.all[1].description);

            // Empty text adds nothing: with null the result is empty, and with a given list the
            // result keeps its 2 entries.
            Assert.Empty(factory.appendFromJson("", null));
            Assert.Equal(2, factory.appendFromJson("", factory.all).Count);
        }
    }
}
