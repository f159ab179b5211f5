using System.Configuration;

namespace tw.com.fenreren.prescription.tools.NhiAgent.util
{
    /// <summary>
    /// The insurance web service addresses, read from the appSettings of the program's settings.
    /// </summary>
    public static class CDictionary
    {
        public static readonly string URL_NHI_WEBAPI_UPLOAD = ConfigurationManager.AppSettings["URL_NHI_WEBAPI_UPLOAD"];
        public static readonly string URL_NHI_WEBAPI_DOWNLOADA = ConfigurationManager.AppSettings["URL_NHI_WEBAPI_DOWNLOADA"];
    }
}
