/*
 * Holds the program's shared services and creates each one on first access. Each service is kept
 * in a private field, so later calls get the same instance. The config, log factory and web API
 * manager get a back-reference to this context, which lets them reach the other services through
 * it. initialX fills the shared signing data from a COM component. The web API manager's upload
 * type is read from a file under the configured settings path.
 */
using System;
using System.Windows.Forms;

using System.Net.Http;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using tw.com.fenreren.prescription.tools.NhiAgent.util;
using tw.com.fenreren.prescription.tools.NhiAgent.log;
using System.Drawing;
using tw.com.fenreren.prescription.tools.NhiAgent.nhi;
using System.Net.Sockets;

namespace tw.com.fenreren.prescription.tools.NhiAgent.common
{
    public interface INotify
    {
        void notify(String p_strMessage, String p_strDescription);
    }

    public class CContext : CAbstractFactory
    {
        Icon iv_icon = null;
        public Icon icon
        {
            get { return iv_icon; }
            set { iv_icon = value; }
        }

        CLogFactory iv_logFactory = null;
        CConfig iv_config = null;
        CSign iv_sign = null;
        CNhiWebApiManager iv_nhiApi = null;
        INotify iv_notifier = null;

        public INotify notifier
        {
            get { return iv_notifier; }
            set { iv_notifier = value; }
        }

        public CNhiWebApiManager getNhiWebApiManager()
        {
            if (iv_nhiApi == null)
            {
                iv_nhiApi = new CNhiWebApiManager();
                iv_nhiApi.context = this;
                // Only CRLF pairs are removed, so a file holding "A1\r\n" gives "A1". The value is
                // read once, because the manager is cached after the first call.
                iv_nhiApi.type = CIoUtil.read(config.pathSetting + "\\upload_type.config").Replace("\r\n","");
                if (String.IsNullOrEmpty(iv_nhiApi.type))
                {
                    iv_nhiApi.type = "A2";
                }  
            }
            return iv_nhiApi;
        }

        public void initialX()
        {
            dynamic dynCsHis = Activator.CreateInstance(Type.GetTypeFromProgID("CsHisX.nhicshisx.1"));
            // The random value must be fetched first, because the signing call on the next line
            // takes it as input.
            nhiSign.random = dynCsHis.VPNGetRandomX();
            nhiSign.signature = dynCsHis.VPNH_SignX(nhiSign.random, "3", "30");
            nhiSign.samid = dynCsHis.GetSAMCardInfoInCS();
        }



        public CConfig config
        {
            get
            {
                if (iv_config == null)
                {
                    iv_config = new CConfig();
                    iv_config.context = this;
                }
                return iv_config;
            }
        }

        public CSign nhiSign
        {
            get 
            {
                if (iv_sign == null)
                {
                    iv_sign = new CSign();
                    // lastSignTime is set when the sign object is first requested, not when a
                    // signature is made.
                    iv_sign.lastSignTime = DateTime.Now;
                }
                return iv_sign;
            }
        }

        public CLogFactory logFactory
        {
            get
            {
                if (iv_logFactory == null)
                {
                    iv_logFactory = new CLogFactory();
                    iv_logFactory.context = this;
                }
                return iv_logFactory;
            }
        }

        public bool debugMode
        {
            get;
            // Only code in this assembly can change debug mode, and it starts as false.
            internal set;
        }
    }
}
