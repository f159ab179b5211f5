/*
 * Outermost holder of SAM card info, nesting a CSamWrap whose SAM array lists CSam records.
 */
namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    public class CGetSAMCardInfoInCS
    {
        public CSamWrap SAMCardInfoInCS { get; set; }
    }
}
