using System;
using System.IO;
using System.Net;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Models;
using Newtonsoft.Json.Linq;
using Xunit;
using HelpersIni = FenroVia.SyvaNo.Helpers.IniFileHelper;
using UpdaterIni = CheckUpdate.Uitily.IniFileHelper;
using UpdaterZip = CheckUpdate.Uitily.ZipHelper;

namespace SyvaNo.Tests
{
    /// <summary>
    /// The update check, the update.ini handed to update.exe, and the updater's unpacking.
    /// </summary>
    public class UpdaterTests
    {
        private static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void CheckUpdateGivesTheServersCurrentReleaseOrNull()
        {
            using (TestServer.Start())
            {
                OnlineUpdateModel release = UserHandlers.Interaction.CheckUpdate();
                Assert.Equal("2.0.0.0", release.version);
                Assert.StartsWith(LocationInfoModel.Host, release.packageFile);
            }

            var data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")));
            data.Remove("release");
            string noRelease = Path.Combine(NewFolder(), "data.json");
            File.WriteAllText(noRelease, data.ToString());
            using (TestServer.Start(noRelease))
            {
                Assert.Null(UserHandlers.Interaction.CheckUpdate());
            }
        }

        [Fact]
        public void TheUpdaterReadsTheUpdateIniTheProgramWrites()
        {
            string ini = Path.Combine(NewFolder(), "update.ini");
            var written = new HelpersIni(ini);
            written.WriteString("Config", "DownloadZipUrl", "http://127.0.0.1:1/release/SyvaNo-2.0.0.0.zip");
            written.WriteString("Config", "DownloadExeSetupUrl", "http://127.0.0.1:1/release/setup.exe");
            written.WriteString("Config", "NewVersion", "2.0.0.0");
            written.WriteString("Config", "UpdateDes", "修复了录制时的问题");
            written.WriteString("Config", "ExeRunFolderPath", "C:\\SyvaNo\\");
            written.WriteString("Config", "ReleaseDate", "2026-12-01");

            var read = new UpdaterIni(ini);
            Assert.Equal("http://127.0.0.1:1/release/SyvaNo-2.0.0.0.zip", read.ReadString("Config", "DownloadZipUrl", "").Replace("\0", ""));
            Assert.Equal("2.0.0.0", read.ReadString("Config", "NewVersion", "").Replace("\0", ""));
            Assert.Equal("修复了录制时的问题", read.ReadString("Config", "UpdateDes", "").Trim().Replace("\0", ""));
            Assert.Equal("C:\\SyvaNo\\", read.ReadString("Config", "ExeRunFolderPath", "").Replace("\0", ""));
            Assert.Equal("", read.ReadString("Config", "Missing", ""));
        }

        [Fact]
        public void TheUpdaterUnpacksThePackageFromTheServer()
        {
            using (TestServer.Start())
            {
                string package = Path.Combine(NewFolder(), "package.zip");
                new WebClient().DownloadFile(UserHandlers.Interaction.CheckUpdate().packageFile, package);
                string dest = NewFolder();
                Assert.True(UpdaterZip.UnZip(package, dest));
                Assert.Contains("2.0.0.0", File.ReadAllText(Path.Combine(dest, "version.txt")));
            }
        }

        [Fact]
        public void TheUpdaterUnpacksAPasswordZipMadeByItsOwnCreateZip()
        {
            string source = NewFolder();
            File.WriteAllText(Path.Combine(source, "SyvaNo.exe.config"), "<configuration />");
            string package = Path.Combine(NewFolder(), "package.zip");
            UpdaterZip.CreateZip(source, package, CheckUpdate.Uitily.Security.CreatePassword());
            string dest = NewFolder();

            Assert.True(UpdaterZip.UnZip(package, dest));
            // Under Mono, CreateZip keeps the source folder's name in the entry names.
            string[] unpacked = Directory.GetFiles(dest, "SyvaNo.exe.config", SearchOption.AllDirectories);
            Assert.Equal("<configuration />", File.ReadAllText(Assert.Single(unpacked)));
        }
    }
}
