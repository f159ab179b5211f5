namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    /// <summary>
    /// Serialized as the download request body; result is never set before serialization, so it
    /// goes out as null.
    /// </summary>
    public class CDownloadItem
    {
        public string sSamid { get; set; }
        public string sHospid { get; set; }
        public string sClientrandom { get; set; }
        public string sSignature { get; set; }
        public string sType { get; set; }
        public string sOpcode { get; set; }

        public CDownloadReturn result { get; set; }
    }

    /// <summary>
    /// The reply is written to the target file as JSON in this shape.
    /// </summary>
    public class CDownloadReturn
    {
        public string RtnCode { get; set; }
        public string sPatData { get; set; }
    }
}
