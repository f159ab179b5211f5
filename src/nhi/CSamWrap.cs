/*
 * Wraps an array of CSam records, which stays null until assigned.
 */
namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    public class CSamWrap
    {
        public CSam[] SAM { get; set; }
    }
}
