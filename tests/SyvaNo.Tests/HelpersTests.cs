using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using FenroVia.SyvaNo.Helpers;
using Xunit;

namespace SyvaNo.Tests
{
    public class HelpersTests
    {
        [Fact]
        public void PPTHelperGivesNoPagesWithoutALicence()
        {
            string ppt = Path.GetTempFileName();
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.Empty(PPTHelper.GetPPTPages(ppt, dir));
            Assert.ThrowsAny<Exception>(() => PPTHelper.GetPPTPages(ppt));
        }

        [Theory]
        [InlineData(55)]
        [InlineData(56)]
        [InlineData(63)]
        [InlineData(64)]
        public void Sha1HelperMatchesTheFrameworkAroundItsPadding(int length)
        {
            byte[] data = Enumerable.Range(0, length).Select(i => (byte)(i * 7)).ToArray();
            string expected = BitConverter.ToString(SHA1.Create().ComputeHash(data)).Replace("-", "");
            Assert.Equal(expected, new Sha1Helper().getDigestOfString(data), ignoreCase: true);
        }

        [Fact]
        public void WechatCallbackAcceptsItsOwnSignatureOnly()
        {
            string signature = WechatCallbackApi.GetSignature("timestamp=1700000000&nonce=42&echostr=hello");
            Assert.True(WechatCallbackApi.IsLegitimacyApi(new List<string> { "1700000000", "42", "hello" }, signature));
            Assert.False(WechatCallbackApi.IsLegitimacyApi(new List<string> { "1700000000", "43", "hello" }, signature));
        }

        [Fact]
        public void IniFileHelperReadsBackWhatItWrites()
        {
            string ini = Path.GetTempFileName();
            var writer = new IniFileHelper(ini);
            writer.WriteString("Config", "Host", "http://127.0.0.1:1");
            writer.WriteString("Config", "ApiHost", "http://127.0.0.1:2");
            writer.WriteString("Config", "Host", "http://127.0.0.1:3");
            var reader = new IniFileHelper(ini);
            Assert.Equal("http://127.0.0.1:3", reader.ReadString("Config", "Host", ""));
            Assert.Equal("http://127.0.0.1:2", reader.ReadString("Config", "ApiHost", ""));
            Assert.Equal("none", reader.ReadString("Config", "Missing", "none"));
        }
    }
}
