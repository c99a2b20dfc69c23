/*
 * Generates 15-character passwords and reversibly scrambles them to and from 40 hex digits, so
 * that ZipHelper can keep a zip's password in its comment. Encrypt doubles each character code,
 * splits every group of three values across four bytes using bit masks, and writes each byte as
 * two uppercase hex digits. Decrypt parses the hex back, reassembles each group with the
 * complementary masks and halves the results. Encrypt only accepts exactly 15 characters and
 * Decrypt exactly 40; for any other length, or for blank input, they return null.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;



namespace CheckUpdate.Uitily
{
   public static class Security
    {
        //生成短密码
        public static string CreatePassword()
        {
            StringBuilder sb = new StringBuilder();
            //64个字符
            string strChars = "@$ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            //15位短密码
            using (RandomNumberGenerator r = RandomNumberGenerator.Create())//加密安全的随机值
            {
                // Each random byte modulo 64 picks one character. Because 256 is a multiple of 64,
                // every character is equally likely.
                byte[] bytes = new byte[15];
                r.GetBytes(bytes);
                for (byte i = 0; i < 15; i++)
                    sb.Append(strChars[bytes[i] % 64]);//字符串长度是64
            }
            return sb.ToString();
        }
        //加密
        public static string Encrypt(string pwd)
        {
            if (string.IsNullOrWhiteSpace(pwd) || pwd.Length != 15)
                return null;
            int[] chs = new int[15];//保存按char加密的字符
            int[] outs = new int[20];//保存按bit加密的字符
            //---------------------------
            for (int i = 0; i < 15; i++)
                chs[i] = pwd[i] << 1;
            //---------------------------
            for (int i = 0; i < 5; i++)
            {
                int j = i * 3;//chs的下标
                int k = i * 4;//outs的下标
                // For "ABC", the doubled codes 0x82, 0x84 and 0x86 become the bytes 0x80, 0x82,
                // 0x84 and 0x06, which are written as "80828406". Only the low 8 bits of each
                // doubled code are kept.
                outs[k] = chs[j] & 0xFC;
                outs[k + 1] = (chs[j] & 0x3) | (chs[j + 1] & 0xF0);
                outs[k + 2] = (chs[j + 1] & 0xF) | (chs[j + 2] & 0xC0);
                outs[k + 3] = (chs[j + 2] & 0x3F);
            }
            //---------------------------
            return ToHex(outs);
        }
        //解密
        public static string Decrypt(string pwd)
        {
            if (string.IsNullOrWhiteSpace(pwd)  || pwd.Length != 40)
                return null;
            int[] chs = ToChar(pwd);
            int[] outs = new int[15];
            //---------------------------
            for (int i = 0; i < 5; i++)
            {
                int j = i * 4;//chs的起始下标
                int k = i * 3;//outs的起始下标
                // Tracing "80828406": outs[0] = 0x80 | (0x82 & 3) = 0x82, which halves to 65, 'A'.
                // The other two positions are rebuilt the same way.
                outs[k] = (chs[j] & 0xFC) | (chs[j + 1] & 0x3);
                outs[k + 1] = (chs[j + 1] & 0xF0) | (chs[j + 2] & 0xF);
                outs[k + 2] = (chs[j + 2] & 0xC0) | (chs[j + 3] & 0x3F);
            }
            //---------------------------
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < outs.Length; i++)
                sb.Append((char)(outs[i] >> 1));
            return sb.ToString();
        }
        #region 转换
        //转换成十六进制
        private static string ToHex(int[] pwd)
        {
            if (pwd == null || pwd.Length <= 0)
                return null;
            StringBuilder sb = new StringBuilder();
            string str = "0123456789ABCDEF";
            for (byte i = 0; i < pwd.Length; i++)
            {
                // Each value must lie in 0..255, so that both indexes fall in 0..15.
                sb.Append(str[pwd[i] / 16]);
                sb.Append(str[pwd[i] % 16]);
            }
            return sb.ToString();
        }
        //转换成字符
        private static int[] ToChar(string pwd)
        {
            int[] chs = new int[pwd.Length / 2];
            int c = 0, c2 = 0;
            for (int i = 0; i < chs.Length; i++)
            {
                // Letters are read as uppercase A–F, which matches the digits ToHex writes.
                c = pwd[i * 2] <= '9' ? pwd[i * 2] - '0' : pwd[i * 2] - 'A' + 10;
                c2 = pwd[i * 2 + 1] <= '9' ? pwd[i * 2 + 1] - '0' : pwd[i * 2 + 1] - 'A' + 10;
                chs[i] = c * 16 + c2;
            }
            return chs;
        }
        #endregion
    }
}
