/*
 * Sends a file to a web API and fetches results back, signing each request with values from a COM
 * component reached by ProgID. The signature cached in context.nhiSign is reused until it is an
 * hour old or a key field is empty, then refreshed. upload Base64-encodes targetFilePath, posts
 * it, saves request and reply under pathHistory and deletes the source only after that save;
 * download posts type and opcode and writes the reply JSON to targetFilePath. Outcomes are
 * reported through context.notifier, and callers set targetFilePath, type and opcode first.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using tw.com.fenreren.prescription.tools.NhiAgent.common;
using tw.com.fenreren.prescription.tools.NhiAgent.util;

namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    public class CNhiWebApiManager : CAbstractFactory
    {
        /// <summary>
        /// Source file for upload, destination file for download.
        /// </summary>
        public string targetFilePath { get; set; }
        public string type { get; set; }
        public string opcode { get; set; }

        public void upload()
        {
            if (string.IsNullOrEmpty(targetFilePath))
            {
                context.notifier.notify("上傳失敗", "沒有指定上傳檔案");
                return;
            }
            // Re-signs when the last signature is at least one hour old or no random value is
            // cached; signed at 10:00, a call at 10:59 reuses it and one at 11:00 re-signs.
            if ((DateTime.Now - context.nhiSign.lastSignTime).TotalHours >= 1 ||
                string.IsNullOrEmpty(context.nhiSign.random))
            {
                // The COM object is created by ProgID and called late-bound, outside the try
                // block, so any failure here leaves the method.
                dynamic dynCsHis = Activator.CreateInstance(Type.GetTypeFromProgID("CsHisX.nhicshisx.1"));
                context.nhiSign.random = dynCsHis.VPNGetRandomX();
                context.nhiSign.signature = dynCsHis.VPNH_SignX(context.nhiSign.random, "3", "30");
                context.nhiSign.samid = dynCsHis.GetSAMCardInfoInCS();
                context.nhiSign.lastSignTime = DateTime.Now;
            }
            // Checked again because a refresh can still leave random empty.
            if(string.IsNullOrEmpty(context.nhiSign.random))
            {
                context.notifier.notify("無法取得簽章,上傳作業取消", "");
                return;
            }
            context.notifier.notify("開始上傳", targetFilePath);

            CUploadItem item = new CUploadItem();
            item.sClientrandom = context.nhiSign.random;
            item.sSignature = context.nhiSign.signature;
            item.sSamid = context.nhiSign.samid;
            // samid holds the JSON returned by GetSAMCardInfoInCS; only the first SAM entry's card
            // ID and hospital ID are sent, replacing the raw JSON in sSamid.
            CGetSAMCardInfoInCS samInfo = JsonConvert.DeserializeObject<CGetSAMCardInfoInCS>(item.sSamid);
            item.sSamid = samInfo.SAMCardInfoInCS.SAM[0].CARD_ID;
            item.sHospid = samInfo.SAMCardInfoInCS.SAM[0].HOSP;

            item.sType = type;
            item.sUploadDT = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            item.sPatData = CIoUtil.read(targetFilePath);
            // The file text is read, then Base64-encoded before it goes into the JSON body.
            item.sPatData = CStringUtil.encodeToBase64(item.sPatData);
            
            string json = JsonConvert.SerializeObject(item);

            HttpClient client = new HttpClient();
            // The |= adds TLS 1.0 to 1.2 to the process-wide protocol set, keeping any already
            // enabled, and affects every later connection in the process.
            ServicePointManager.SecurityProtocol |=
                SecurityProtocolType.Tls |
                SecurityProtocolType.Tls11 |
                SecurityProtocolType.Tls12;
            // step records the last completed stage and is shown in the failure notice; for
            // example, 2 means the POST returned but reading its body failed.
            int step = 0;
            try
            {
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
                step = 1;

                // .Result blocks the calling thread until the response arrives, and a non-success
                // HTTP status does not throw here, so its body is parsed as the reply.
                HttpResponseMessage response = client.PostAsync(CDictionary.URL_NHI_WEBAPI_UPLOAD, content).Result;
                step = 2;

                string reply = response.Content.ReadAsStringAsync().Result;
                step = 3;

                item.result = JsonConvert.DeserializeObject<CUploadReturn>(reply);
                step = 4;

                // Re-serialised so the saved history record holds the request together with the
                // parsed reply.
                json = JsonConvert.SerializeObject(item);
                step = 5;
                //保存中台上傳歷程
                string historyFolder = context.config.pathHistory + "\\upload\\" + DateTime.Now.ToString("yyyyMMdd");
                CIoUtil.checkFolder(historyFolder);
                CIoUtil.flush(historyFolder + "\\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".dat", json);
                step = 6;

                context.notifier.notify("上傳資料完成", "");
               
            }
            catch (Exception ex)
            {
                // The source file stays in place because step is below 6.
                context.notifier.notify("上傳失敗，錯誤代碼：" + step, ex.Message + ex.StackTrace);
            }
            finally
            {
                client.CancelPendingRequests();
                client.Dispose();
                // The source file is deleted only once the reply is kept in the history, and any
                // exception from the delete or from saving the log leaves this method.
                if (step == 6)
                {
                    File.Delete(targetFilePath);
                }
                // The log list is written out after every upload attempt, success or failure.
                context.logFactory.persistant();
            }
        }
        public void download() {
            // Same refresh rule as upload, but keyed on an empty samid rather than an empty
            // random.
            if ((DateTime.Now - context.nhiSign.lastSignTime).TotalHours >= 1 ||
                string.IsNullOrEmpty(context.nhiSign.samid))
            {
                dynamic dynCsHis = Activator.CreateInstance(Type.GetTypeFromProgID("CsHisX.nhicshisx.1"));
                context.nhiSign.random = dynCsHis.VPNGetRandomX();
                context.nhiSign.signature = dynCsHis.VPNH_SignX(context.nhiSign.random, "3", "30");
                context.nhiSign.samid = dynCsHis.GetSAMCardInfoInCS();
                context.nhiSign.lastSignTime = DateTime.Now;
            }

            CDownloadItem item = new CDownloadItem();
            item.sClientrandom = context.nhiSign.random;
            item.sSignature = context.nhiSign.signature;
            item.sSamid = context.nhiSign.samid;

            // Same first-SAM extraction as in upload.
            CGetSAMCardInfoInCS samInfo = JsonConvert.DeserializeObject<CGetSAMCardInfoInCS>(item.sSamid);
            item.sSamid = samInfo.SAMCardInfoInCS.SAM[0].CARD_ID;
            item.sHospid = samInfo.SAMCardInfoInCS.SAM[0].HOSP;
            item.sType = type;
            item.sOpcode = opcode;

            string json = JsonConvert.SerializeObject(item);

            HttpClient client = new HttpClient();

            try
            {
                HttpContent content = new StringContent(json, Encoding.UTF8, "application/json");
                HttpResponseMessage response = client.PostAsync(CDictionary.URL_NHI_WEBAPI_DOWNLOADA, content).Result;
                string reply = response.Content.ReadAsStringAsync().Result;
                CDownloadReturn result = JsonConvert.DeserializeObject<CDownloadReturn>(reply);
                item.result = result;

                // Only the parsed reply is written to targetFilePath, not the request.
                json = JsonConvert.SerializeObject(result);
                CIoUtil.flush(targetFilePath, json);

                context.notifier.notify("下載資料完成", json);
            }
            catch (Exception ex)
            {
                // Only the message is reported, and nothing is saved to history or the log here.
                context.notifier.notify("下載失敗", ex.Message);
            }
            finally
            {
                client.CancelPendingRequests();
                client.Dispose();
            }
        }

    }
}
