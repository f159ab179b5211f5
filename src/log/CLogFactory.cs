/*
 * Keeps an in-memory list of CLog entries and moves it to and from one JSON file per day under
 * config.pathLog. addLog stamps and appends single entries; loadByDate reads a day's file and
 * appends its entries to the same list; persistant writes the whole list out. Both file methods go
 * through context.config, so context must be set before calling them.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using tw.com.fenreren.prescription.tools.NhiAgent.common;
using tw.com.fenreren.prescription.tools.NhiAgent.util;

namespace tw.com.fenreren.prescription.tools.NhiAgent.log
{
    public class CLogFactory : CAbstractFactory
    {
        private List<CLog> iv_listLog;
        public List<CLog> all
        {
            get
            {
                // all never returns null: if the setter stores null, the next read replaces it
                // with a new empty list.
                if(iv_listLog == null)
                {
                    iv_listLog = new List<CLog>();
                }
                return iv_listLog;
            }
            set
            {
                iv_listLog = value;
            }
        }

        public void addLog(CLog p_log)
        {
            // Any time the caller set is replaced, so entries always carry the moment they were
            // added.
            p_log.datetime = DateTime.Now;
            all.Add(p_log);

        }

        public CLogFactory()
        {

        }
        
        /// <summary>
        /// Adds the parsed entries to the given list and returns that list; a null list becomes a
        /// new one, and null or empty JSON returns the list unchanged.
        /// </summary>
        public List<CLog> appendFromJson(string p_strJson, List<CLog> p_list)
        {
            if (p_list == null)
            {
                p_list = new List<CLog>();
            }
            if (string.IsNullOrEmpty(p_strJson))
            {
                return p_list;
            }
            List<CLog> listTemp;
            listTemp = JsonConvert.DeserializeObject<List<CLog>>(p_strJson);
            foreach(CLog itor in listTemp)
            {
                p_list.Add(itor);
            }
            return p_list;
        }

        public void loadByDate(DateTime p_date)
        {
            // The file name is the given day formatted yyyyMMdd plus .log, the same scheme
            // persistant uses.
            string s = CIoUtil.read(context.config.pathLog + "\\" + p_date.ToString("yyyyMMdd") + ".log");
            appendFromJson(s, this.all);
            

        }
        /// <summary>
        /// 當呼叫該函式時，會將記憶體中的LOG轉存到硬碟
        /// </summary>
        public void persistant()
        {
            if(all.Count == 0)
            {
                return;
            }
            string s = JsonConvert.SerializeObject(this.all);
            // The whole list is written under today's date, including any entries loaded from
            // other days.
            CIoUtil.flush(context.config.pathLog + "\\" + DateTime.Now.ToString("yyyyMMdd") + ".log", s);           
        }



    }
}
