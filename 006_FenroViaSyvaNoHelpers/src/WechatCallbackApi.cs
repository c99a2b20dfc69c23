/*
 * Checks a callback signature: parameter values are sorted and joined, a fixed token is appended,
 * and the text is hashed with Sha1Helper into lowercase hex.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography;


namespace FenroVia.SyvaNo.Helpers
{
    public static class WechatCallbackApi
    {
        public static bool IsLegitimacyApi(List<string> strs, string signature)
        {
            bool result = false;

            //这里完成token验证  
            string digest = GetDigestApi(strs);
            // Ordinal, case-sensitive comparison against the lowercase digest; a null signature
            // gives false.
            if (digest.Equals(signature))
            {
                result = true;
            }

            return result;
        }

        private static string GetDigestApi(List<string> strs)
        {
            string token = "WECHAT_TOKEN_PLACEHOLDER";
            // Sorts the caller's list in place with the default string comparer; the token is
            // appended after sorting, so it always comes last.
            strs.Sort();
            string sigStr = "";
            for (int i = 0; i < strs.Count; i++)
            {
                sigStr += strs[i];
            }
            sigStr += token;

            string digest = SHA1(sigStr);
            return digest;
        }

        public static string GetSignature(string paramsString)
        {
            string[] strs = paramsString.Split('&');
            if (strs != null && strs.Length > 0)
            {
                string[] values = new string[strs.Length];
                for (int i = 0; i < strs.Length; i++)
                {
                    var keyValueT = strs[i];
                    // Only the text between the first and second '=' is kept, and keys are
                    // discarded: for "a=2&b=1" the values are "2" and "1", which are hashed as
                    // "12" plus the token.
                    var keyvalue = keyValueT.Split('=');
                    if (keyvalue != null && keyvalue.Length > 0)
                    {
                        if (keyvalue.Length > 1)
                        {
                            values[i] = keyvalue[1] == null ? "" : keyvalue[1];
                        }
                        else
                        {
                            // A pair without '=' contributes an empty string.
                            values[i] = "";
                        }
                    }
                }
                return GetDigestApi(values.ToList());
            }
            else
                return "";
        }

        private static string SHA1(string text)
        {
            return new Sha1Helper().getDigestOfString(Encoding.UTF8.GetBytes(text)).ToLower();
        }
    }
}
