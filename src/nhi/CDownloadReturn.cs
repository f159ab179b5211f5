namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    /// <summary>
    /// 存取匯入資料庫後的回傳值
    /// The reply is written to the target file as JSON in this shape.
    /// </summary>
    public class CDownloadReturn
    {
        /// <summary>
        /// 匯入回應碼
        /// </summary>
        public string RtnCode { get; set; }
        public string sPatData { get; set; }

        /// <summary>
        /// 匯入結果檔
        /// </summary>
        public string Tx_result_txt { get; set; }

        /// <summary>
        /// 匯入結果內容
        /// </summary>
        public string Tx_result_json { get; set; }
    }
}
