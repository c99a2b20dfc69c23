/*
 * Unit tests for the helper classes: PPT page reading, a zip round trip with a generated password,
 * the SHA-1 digest checked against the framework's, and the callback signature check.
 */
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
            // Given an empty temp file and an output folder, the call must return an empty result,
            // while the one-argument overload must throw.
            Assert.Empty(PPTHelper.GetPPTPages(ppt, dir));
            Assert.ThrowsAny<Exception>(() => PPTHelper.GetPPTPages(ppt));
        }

        [Fact]
        public void ZipHelperKeepsEveryFolderLevelOfTheFiles()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root + "\\lesson\\resources\\a\\b");
            File.WriteAllText(root + "\\lesson\\resources\\a\\b\\b1.png", "b1");
            // The archive is built from the lesson folder itself, so its contents unpack straight
            // under out with the nested folders kept.
            ZipHelper.CreateZip(root + "\\lesson", root + "\\lesson.wkx", Security.CreatePassword());
            Assert.True(ZipHelper.UnZip(root + "\\lesson.wkx", root + "\\out"));
            Assert.Equal("b1", File.ReadAllText(root + "\\out\\resources\\a\\b\\b1.png"));
        }

        /// <summary>
        /// SHA-1 pads a message with one 0x80 byte and an 8-byte length into 64-byte blocks: 55
        /// bytes fill exactly one block, while 56 and 63 need a second, so these lengths test both
        /// sides of that edge.
        /// </summary>
        [Theory]
        [InlineData(55)]
        [InlineData(56)]
        [InlineData(63)]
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
            // Changing only the nonce must make the same signature fail.
            Assert.False(WechatCallbackApi.IsLegitimacyApi(new List<string> { "1700000000", "43", "hello" }, signature));
        }
    }
}
