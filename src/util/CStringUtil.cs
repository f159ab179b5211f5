/*
 * Encodes the text as UTF-8 bytes and then as Base64, so "A" gives "QQ==".
 */
using System;
using System.Text;

namespace tw.com.fenreren.prescription.tools.NhiAgent.util
{
    public static class CStringUtil
    {
        public static string encodeToBase64(string p_strText)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(p_strText));
        }
    }
}
