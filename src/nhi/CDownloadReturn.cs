namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    /// <summary>
    /// 存取匯入資料庫後的回傳值
    /// </summary>
    public class CDownloadReturn
    {
        /// <summary>
        /// 匯入回應碼
        /// </summary>
        public string RtnCode { get; set; }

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
