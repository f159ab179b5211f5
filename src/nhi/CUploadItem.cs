/*
 * The JSON request body that CNhiWebApiManager.upload posts, together with CUploadReturn, the
 * parsed reply, which is stored in result before the whole object is saved as history.
 */
namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    public class CUploadItem
    {
        public string sSamid { get; set; }
        public string sHospid { get; set; }
        public string sClientrandom { get; set; }
        public string sSignature { get; set; }
        public string sType { get; set; }
        /// <summary>
        /// 病歷檔案經過Base64編碼後的內容
        /// </summary>
        public string sPatData { get; set; }
        public string sUploadDT { get; set; }

        /// <summary>
        /// Null in the posted request; filled only in the saved history copy.
        /// </summary>
        public CUploadReturn result { get; set; }
    }

    public class CUploadReturn
    {
        public string RtnCode { get; set; }
        public string Opcode { get; set; }
    }
}
