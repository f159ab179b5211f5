/*
 * One SAM card record carrying STATUS, HOSP and CARD_ID as plain strings.
 */
namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    public class CSam
    {
        public string STATUS { get; set; }
        public string HOSP { get; set; }
        public string CARD_ID { get; set; }
    }
}
