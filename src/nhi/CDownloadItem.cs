namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    /// <summary>
    /// 存取匯入項目
    /// Serialized as the download request body; result is never set before serialization, so it
    /// goes out as null.
    /// </summary>
    public class CDownloadItem
    {
        /// <summary>
        /// 健保署提供的 SAM 卡號
        /// </summary>
        public string sSamid { get; set; }
        
        public string sHospid { get; set;  }
        /// <summary>
        /// Sent together with sSignature for the same request.
        /// </summary>
        public string sClientrandom { get; set; }
        public string sSignature { get; set; }
        public string sType { get; set; }
        public string sOpcode { get; set; }
        /// <summary>
        /// Stays null until a result is assigned, so check it before reading the return code, text
        /// or JSON.
        /// </summary>
        public CDownloadReturn result { get; set; }
    }
}
