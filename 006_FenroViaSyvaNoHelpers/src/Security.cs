/*
 * Makes 15-character passwords and turns them reversibly into 40 hex digits and back. Encrypt
 * doubles each character code and spreads each group of three values over four output bytes by bit
 * masks; Decrypt reads the hex, reassembles each group and halves each value. A round trip holds
 * only for characters below code 128, whose doubled value fits in a byte, as all of
 * CreatePassword's characters do.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace FenroVia.SyvaNo.Helpers
{
    public static class Security
    {
        const int PwdLength = 15;

        public static string CreatePassword()
        {
            StringBuilder builder = new StringBuilder();
            // The alphabet has exactly 64 characters and 256 is a multiple of 64, so bytes[i] % 64
            // picks each one equally often; byte 200 gives index 8, which is 'G'.
            string temp = @"@$ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            byte[] bytes = new byte[PwdLength];
            using (RandomNumberGenerator r = RandomNumberGenerator.Create())
            {
                r.GetBytes(bytes);
            }
            for (byte i = 0; i < PwdLength; i++)
            {
                builder.Append(temp[bytes[i] % 64]);
            }

            return builder.ToString();
        }

        public static string Encrypt(string pwd)
        {
            // Any other length returns null, so callers must pass exactly PwdLength characters.
            if (string.IsNullOrWhiteSpace(pwd) || pwd.Length != PwdLength) return null;

            int[] temp = new int[PwdLength];
            int[] result = new int[PwdLength + 5];

            for (int i = 0; i < PwdLength; i++)
                temp[i] = pwd[i] << 1;

            for (int i = 0; i < 5; i++)
            {
                int j = i * 3, k = i * 4;
                // For "ABC" the doubled values 0x82, 0x84 and 0x86 become 0x80, 0x82, 0x84 and
                // 0x06, which ToHex writes as "80828406".
                result[k] = temp[j] & (0xfc);
                result[k + 1] = (temp[j] & 0x03) | (temp[j + 1] & 0xf0);
                result[k + 2] = (temp[j + 1] & 0x0f) | (temp[j + 2] & 0xc0);
                result[k + 3] = temp[j + 2] & 0x3f;
            }

            return ToHex(result);
        }

        public static string Decrypt(string pwd)
        {
            // 40 digits are two for each of the 20 bytes that Encrypt writes.
            if (string.IsNullOrWhiteSpace(pwd) || pwd.Length != PwdLength * 2 + 5 * 2) return null;
            int[] temp = ToChar(pwd);
            int[] result = new int[PwdLength];

            for (int i = 0; i < 5; i++)
            {
                int j = i * 4, k = i * 3;
                // Each line undoes one mask pair from Encrypt: the low bits of a value are taken
                // back from the next output byte.
                result[k] = (temp[j] & 0xfc) | (temp[j + 1] & 0x03);
                result[k + 1] = (temp[j + 1] & 0xf0) | (temp[j + 2] & 0x0f);
                result[k + 2] = (temp[j + 2] & 0xc0) | (temp[j + 3] & 0x3f);
            }

            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
                builder.Append((char)(result[i] >> 1));

            return builder.ToString();
        }

        static string ToHex(int[] pwd)
        {
            if (pwd == null || pwd.Length <= 0) return null;
            StringBuilder builder = new StringBuilder();
            string temp = @"0123456789ABCDEF";

            for (byte i = 0; i < pwd.Length; i++)
            {
                // Values must lie in 0..255 so both indexes stay inside the 16-digit table.
                builder.Append(temp[pwd[i] / 16]);
                builder.Append(temp[pwd[i] % 16]);
            }

            return builder.ToString();
        }

        static int[] ToChar(string pwd)
        {
            int[] result = new int[pwd.Length / 2];
            int temp1 = 0, temp2 = 0;

            for (int i = 0; i < result.Length; i++)
            {
                // Expects uppercase hex digits, as ToHex writes them.
                temp1 = pwd[i * 2] <= '9' ? pwd[i * 2] - '0' : pwd[i * 2] - 'A' + 10;
                temp2 = pwd[i * 2 + 1] <= '9' ? pwd[i * 2 + 1] - '0' : pwd[i * 2 + 1] - 'A' + 10;
                result[i] = temp1 * 16 + temp2;
            }

            return result;
        }
    }
}
