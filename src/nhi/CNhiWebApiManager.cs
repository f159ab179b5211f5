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
    /// <summary>
    /// Talks to the card reader through a COM component and to the insurance web service; type and
    /// opcode are copied into each request, and targetFilePath is the file uploaded or the file the
    /// download result is written to.
    /// </summary>
    public class CNhiWebApiManager : CAbstractFactory
    {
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
            // The card signature is reused for up to one hour; after that, or if no random value
            // was ever obtained, a new random, signature and SAM info are fetched from the reader.
            if ((DateTime.Now - context.nhiSign.lastSignTime).TotalHours >= 1 ||
                string.IsNullOrEmpty(context.nhiSign.random))
            {
                dynamic vpn = Activator.CreateInstance(Type.GetTypeFromProgID("CsHisX.nhicshisx.1"));
                context.nhiSign.random = vpn.VPNGetRandomX();
                context.nhiSign.signature = vpn.VPNH_SignX(context.nhiSign.random, "3", "30");
                context.nhiSign.samid = vpn.GetSAMCardInfoInCS();
                context.nhiSign.lastSignTime = DateTime.Now;
            }
            // Reaching here with no random value means the reader gave none, so nothing is sent.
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
            // The reader returns SAM info as JSON; only the first SAM entry supplies the card id
            // and hospital id sent with the request.
            CGetSAMCardInfoInCS j = JsonConvert.DeserializeObject<CGetSAMCardInfoInCS>(item.sSamid);
            item.sSamid = j.SAMCardInfoInCS.SAM[0].CARD_ID;
            item.sHospid = j.SAMCardInfoInCS.SAM[0].HOSP;

            item.sType = type;
            item.sUploadDT = DateTime.Now.ToString("yyyyMMddHHmmssfff");
            item.sPatData = CIoUtil.read(targetFilePath);
            // The file text is read first and then Base64 encoded, so sPatData carries the encoded
            // form.
            item.sPatData = CStringUtil.encodeToBase64(item.sPatData);
            
            string s = JsonConvert.SerializeObject(item);

            HttpClient client = new HttpClient();
            // The OR keeps any protocols already enabled and adds TLS 1.0, 1.1 and 1.2 for this
            // process.
            ServicePointManager.SecurityProtocol |=
                SecurityProtocolType.Tls |
                SecurityProtocolType.Tls11 |
                SecurityProtocolType.Tls12;
            // Step counter reported in the failure message: for example, code 2 means the POST
            // finished but reading the response body failed.
            int i = 0;
            try
            {
                HttpContent content = new StringContent(s, Encoding.UTF8, "application/json");
                i = 1;

                HttpResponseMessage response = client.PostAsync(CDictionary.URL_NHI_WEBAPI_UPLOAD, content).Result;
                i = 2;

                string t = response.Content.ReadAsStringAsync().Result;
                i = 3;

                CUploadReturn r = JsonConvert.DeserializeObject<CUploadReturn>(t);
                item.result = r;
                i = 4;

                // The saved history record holds the request together with the service reply.
                s = JsonConvert.SerializeObject(item);
                i = 5;
                //保存中台上傳歷程
                string p = context.config.pathHistory + "\\upload\\" + DateTime.Now.ToString("yyyyMMdd");
                CIoUtil.checkFolder(p);
                CIoUtil.flush(p + "\\" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".dat", s);
                i = 6;

                context.notifier.notify("上傳資料完成", "");
               
            }
            catch (Exception ex)
            {
                context.notifier.notify("上傳失敗，錯誤代碼：" + i, ex.Message + ex.StackTrace);
            }
            finally
            {
                client.CancelPendingRequests();
                client.Dispose();
                // The source file is deleted only once the reply is kept in the history, and any
                // exception from the delete or from saving the log leaves this method.
                if (i == 6)
                {
                    File.Delete(targetFilePath);
                }
                context.logFactory.persistant();
            }
        }
        public void download() {
            // Unlike upload, this refresh is triggered by a missing samid rather than a missing
            // random, and there is no check afterwards that a signature was obtained.
            if ((DateTime.Now - context.nhiSign.lastSignTime).TotalHours >= 1 ||
                string.IsNullOrEmpty(context.nhiSign.samid))
            {
                dynamic vpn = Activator.CreateInstance(Type.GetTypeFromProgID("CsHisX.nhicshisx.1"));
                context.nhiSign.random = vpn.VPNGetRandomX();
                context.nhiSign.signature = vpn.VPNH_SignX(context.nhiSign.random, "3", "30");
                context.nhiSign.samid = vpn.GetSAMCardInfoInCS();
                context.nhiSign.lastSignTime = DateTime.Now;
            }

            CDownloadItem p = new CDownloadItem();
            p.sClientrandom = context.nhiSign.random;
            p.sSignature = context.nhiSign.signature;
            p.sSamid = context.nhiSign.samid;

            CGetSAMCardInfoInCS j = JsonConvert.DeserializeObject<CGetSAMCardInfoInCS>(p.sSamid);
            p.sSamid = j.SAMCardInfoInCS.SAM[0].CARD_ID;
            p.sHospid = j.SAMCardInfoInCS.SAM[0].HOSP;
            p.sType = type;
            p.sOpcode = opcode;

            string s = JsonConvert.SerializeObject(p);

            HttpClient client = new HttpClient();

            try
            {
                HttpContent content = new StringContent(s, Encoding.UTF8, "application/json");
                HttpResponseMessage response = client.PostAsync(CDictionary.URL_NHI_WEBAPI_DOWNLOADA, content).Result;
                string t = response.Content.ReadAsStringAsync().Result;
                CDownloadReturn r = JsonConvert.DeserializeObject<CDownloadReturn>(t);
                p.result = r;

                // Only the service reply is written to targetFilePath, overwriting it.
                s = JsonConvert.SerializeObject(r);
                CIoUtil.flush(targetFilePath, s);

                context.notifier.notify("下載資料完成", s);
            }
            catch (Exception ex)
            {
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
