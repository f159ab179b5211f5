/*
 * One log entry, with Chinese captions for display, serialised in lists to JSON by CLogFactory;
 * addLog overwrites datetime with the current time.
 */
using System;
using System.ComponentModel;

namespace tw.com.fenreren.prescription.tools.NhiAgent.log
{
    public class CLog
    {
        [DisplayName("日期")]
        public DateTime datetime { get; set; }
        [DisplayName("名稱")]
        public string name { get; set; }
        [DisplayName("等級")]
        public string level { get; set; }
        [DisplayName("描述")]
        public string description { get; set; }
        [DisplayName("類別")]
        public string Type { get; set; }
    }
}
