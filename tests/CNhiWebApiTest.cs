/*
 * Runs CNhiWebApiManager against a CNhiWebApiServer on localhost:5080, which is shared by all
 * tests of the class through the xUnit class fixture. signedContext fills in the card signing
 * state that the manager sends. The upload helper writes PAT_DATA, uploads it and reads back the
 * newest history record from today's dated upload folder. One test stops the shared server and
 * then starts a new one, so the tests that follow still find a running server.
 */
using Newtonsoft.Json;
using NhiWebApi;
using System;
using System.IO;
using System.Linq;
using tw.com.fenreren.prescription.tools.NhiAgent.common;
using tw.com.fenreren.prescription.tools.NhiAgent.nhi;
using tw.com.fenreren.prescription.tools.NhiAgent.util;
using Xunit;

namespace tw.com.fenreren.prescription.tools.NhiAgent.Tests
{
    public class CNhiWebApiTest : IClassFixture<CNhiWebApiTest.CServer>
    {
        public class CServer : IDisposable
        {
            public CNhiWebApiServer server;

            public CServer()
            {
                start();
            }

            /// <summary>
            /// Builds a new server instead of restarting the old one, because a closed HttpListener
            /// cannot be started again.
            /// </summary>
            public void start()
            {
                server = new CNhiWebApiServer("http://localhost:5080/");
                server.start();
            }

            public void Dispose()
            {
                server.stop();
            }
        }

        private readonly CServer iv_server;

        public CNhiWebApiTest(CServer p_server)
        {
            iv_server = p_server;
        }

        /// <summary>
        /// Two CRLF-ended lines; an uploaded record must carry exactly its Base64, as CStringUtil
        /// gives it.
        /// </summary>
        private const string PAT_DATA = "line 1\r\nline 2\r\n";

        /// <summary>
        /// A context as the start makes it, left freshly signed as the card reader leaves it.
        /// </summary>
        private static CContext signedContext()
        {
            CContext context = new CContext();
            Program program = new Program();
            program.context = context;
            context.notifier = program;
            context.nhiSign.random = "0123456789";
            context.nhiSign.signature = "c2lnbmF0dXJl";
            // The manager must take the card id and the hospital id from the first SAM entry,
            // because the test expects sSamid "000011112222" and sHospid "3501200000".
            context.nhiSign.samid = "{\"SAMCardInfoInCS\":{\"SAM\":[{\"STATUS\":\"0\",\"HOSP\":\"3501200000\",\"CARD_ID\":\"000011112222\"}]}}";
            return context;
        }

        /// <summary>
        /// Uploads a file of PAT_DATA and returns the newest upload history record.
        /// </summary>
        private static CUploadItem upload(CContext p_context, string p_strFile)
        {
            File.WriteAllText(p_strFile, PAT_DATA);
            CNhiWebApiManager manager = p_context.getNhiWebApiManager();
            manager.targetFilePath = p_strFile;
            manager.upload();
            string folder = p_context.config.pathHistory + "\\upload\\" + DateTime.Now.ToString("yyyyMMdd");
            // The lexically greatest file name is taken as the newest record in today's folder.
            string newest = Directory.GetFiles(folder, "*.dat").Max();
            return JsonConvert.DeserializeObject<CUploadItem>(CIoUtil.read(newest));
        }

        [Fact]
        public void uploadSendsTheSignedFileAndKeepsTheReply()
        {
            CContext context = signedContext();
            string file = Path.GetTempFileName();
            CUploadItem item = upload(context, file);

            Assert.Equal("000011112222", item.sSamid);
            Assert.Equal("3501200000", item.sHospid);
            Assert.Equal(CStringUtil.encodeToBase64(PAT_DATA), item.sPatData);
            Assert.Equal("0000", item.result.RtnCode);
            Assert.False(string.IsNullOrEmpty(item.result.Opcode));
            // After a successful upload the source file is gone. After the failed upload below, it
            // must still exist.
            Assert.False(File.Exists(file));
            string[] names = context.logFactory.all.Select(l => l.name).ToArray();
            Assert.Contains("開始上傳", names);
            Assert.Contains("上傳資料完成", names);

            // With the server stopped the second upload must fail. The finally block starts a
            // server again for later tests and deletes the file that the failure left behind.
            iv_server.server.stop();
            try
            {
                upload(context, file);
                Assert.True(File.Exists(file));
                // The failure must be the last log entry, and its name must start with "上傳失敗".
                Assert.StartsWith("上傳失敗", context.logFactory.all.Last().name);
            }
            finally
            {
                iv_server.start();
                File.Delete(file);
            }
        }

        [Fact]
        public void downloadWritesTheReplyForTheOpcode()
        {
            CContext context = signedContext();
            CUploadItem item = upload(context, Path.GetTempFileName());
            CNhiWebApiManager manager = context.getNhiWebApiManager();
            manager.targetFilePath = Path.GetTempFileName();

            // The opcode comes from the upload reply, and download writes the server's reply as
            // JSON to targetFilePath.
            manager.opcode = item.result.Opcode;
            manager.download();
            CDownloadReturn r = JsonConvert.DeserializeObject<CDownloadReturn>(CIoUtil.read(manager.targetFilePath));
            Assert.Equal("0000", r.RtnCode);
            Assert.Equal(item.sPatData, r.sPatData);

            // An opcode the server never gave out must still write a reply, but its RtnCode must
            // not be "0000". The reply overwrites the same file.
            manager.opcode = "unknown";
            manager.download();
            r = JsonConvert.DeserializeObject<CDownloadReturn>(CIoUtil.read(manager.targetFilePath));
            Assert.NotEqual("0000", r.RtnCode);
            File.Delete(manager.targetFilePath);
        }
    }
}
