/*
 * Tests the update check against a local test server, and the updater's own zip helper on a
 * downloaded package and on a password zip it created itself. The first two tests need a running
 * TestServer. The download test uses the package URL returned by the check, so it relies on the
 * check not returning null.
 */
using System;
using System.IO;
using System.Net;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Models;
using Newtonsoft.Json.Linq;
using Xunit;
using UpdaterZip = CheckUpdate.Uitily.ZipHelper;

namespace SyvaNo.Tests
{
    /// <summary>
    /// The update check and the updater's unpacking.
    /// </summary>
    public class UpdaterTests
    {
        private static string NewFolder()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each call gets a fresh folder
            // under the temp path. The folders are left in place after the tests.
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

            // The second server gets a copy of the default data.json with its "release" entry
            // removed, and the check is then expected to return null rather than throw.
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
        public void TheUpdaterUnpacksThePackageFromTheServer()
        {
            using (TestServer.Start())
            {
                string package = Path.Combine(NewFolder(), "package.zip");
                // The package comes from the URL that the update check reported, which ties the
                // download to the served metadata.
                new WebClient().DownloadFile(UserHandlers.Interaction.CheckUpdate().packageFile, package);
                string dest = NewFolder();
                Assert.True(UpdaterZip.UnZip(package, dest));
                // The version.txt inside the package must name the same version that the check
                // reported.
                Assert.Contains("2.0.0.0", File.ReadAllText(Path.Combine(dest, "version.txt")));
            }
        }

        [Fact]
        public void TheUpdaterUnpacksAPasswordZipMadeByItsOwnCreateZip()
        {
            string source = NewFolder();
            File.WriteAllText(Path.Combine(source, "SyvaNo.exe.config"), "<configuration />");
            string package = Path.Combine(NewFolder(), "package.zip");
            // The zip is made with a freshly created password, but UnZip below is called without
            // one. The test expects UnZip to open it anyway.
            UpdaterZip.CreateZip(source, package, CheckUpdate.Uitily.Security.CreatePassword());
            string dest = NewFolder();

            Assert.True(UpdaterZip.UnZip(package, dest));
            Assert.Equal("<configuration />", File.ReadAllText(Path.Combine(dest, "SyvaNo.exe.config")));
        }
    }
}
