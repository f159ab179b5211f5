// A small stand-in for the insurance web service, for running NhiAgent on a machine without it.
// It answers POST /upload and POST /downloadA in the shapes NhiAgent sends and reads, and keeps
// what it receives in memory while it runs.
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using tw.com.fenreren.prescription.tools.NhiAgent.nhi;

namespace NhiWebApi
{
    public class CNhiWebApiServer
    {
        private readonly HttpListener iv_listener = new HttpListener();
        // The Base64 data of every upload, by the opcode given out for it.
        private readonly Dictionary<string, string> iv_dicPatData = new Dictionary<string, string>();
        private readonly JsonSerializerSettings iv_settings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };

        public CNhiWebApiServer(string p_strBaseAddress)
        {
            iv_listener.Prefixes.Add(p_strBaseAddress);
        }

        public void start()
        {
            iv_listener.Start();
            new Thread(listen) { IsBackground = true }.Start();
        }

        public void stop()
        {
            iv_listener.Close();
        }

        private void listen()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = iv_listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                answer(ctx);
            }
        }

        private void answer(HttpListenerContext p_ctx)
        {
            try
            {
                string body = new StreamReader(p_ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                object reply;
                if (p_ctx.Request.Url.AbsolutePath == "/upload")
                {
                    reply = upload(JsonConvert.DeserializeObject<CUploadItem>(body));
                }
                else if (p_ctx.Request.Url.AbsolutePath == "/downloadA")
                {
                    reply = download(JsonConvert.DeserializeObject<CDownloadItem>(body));
                }
                else
                {
                    p_ctx.Response.StatusCode = 404;
                    return;
                }
                byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply, iv_settings));
                p_ctx.Response.ContentType = "application/json";
                p_ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception)
            {
                p_ctx.Response.StatusCode = 400;
            }
            finally
            {
                p_ctx.Response.Close();
            }
        }

        private CUploadReturn upload(CUploadItem p_item)
        {
            CUploadReturn r = new CUploadReturn();
            foreach (string s in new[] { p_item.sSamid, p_item.sHospid, p_item.sClientrandom, p_item.sSignature, p_item.sType, p_item.sUploadDT })
            {
                if (string.IsNullOrEmpty(s))
                {
                    r.RtnCode = "9001";
                    return r;
                }
            }
            try
            {
                Convert.FromBase64String(p_item.sPatData);
            }
            catch (Exception)
            {
                r.RtnCode = "9002";
                return r;
            }
            r.RtnCode = "0000";
            r.Opcode = Guid.NewGuid().ToString("N");
            iv_dicPatData[r.Opcode] = p_item.sPatData;
            return r;
        }

        private CDownloadReturn download(CDownloadItem p_item)
        {
            CDownloadReturn r = new CDownloadReturn();
            string data;
            if (p_item.sOpcode == null || !iv_dicPatData.TryGetValue(p_item.sOpcode, out data))
            {
                r.RtnCode = "9003";
                return r;
            }
            int lines = 0;
            StringReader reader = new StringReader(Encoding.UTF8.GetString(Convert.FromBase64String(data)));
            while (reader.ReadLine() != null)
            {
                lines++;
            }
            r.RtnCode = "0000";
            r.sPatData = data;
            r.Tx_result_txt = lines.ToString();
            r.Tx_result_json = "{\"lines\":" + lines + "}";
            return r;
        }

        public static void Main(string[] args)
        {
            CNhiWebApiServer server = new CNhiWebApiServer(args.Length > 0 ? args[0] : "http://localhost:5080/");
            server.start();
            Console.WriteLine("NhiWebApi stand-in listening");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
