/*
 * Signing state cached in context and reused by CNhiWebApiManager for up to an hour.
 */
using System;

namespace tw.com.fenreren.prescription.tools.NhiAgent.nhi
{
    public class CSign
    {
        public string random { get; set; }
        public string signature { get; set; }
        public DateTime lastSignTime { get; set; }
        public string samid { get; internal set; }
    }
}
