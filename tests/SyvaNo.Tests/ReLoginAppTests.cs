/*
 * Checks that the ReLoginApp entry point starts the program whose path it is given.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Xunit;

namespace SyvaNo.Tests
{
    public class ReLoginAppTests
    {
        private static void RunReLoginApp(string exePath)
        {
            // The string array is wrapped in an object array so that it becomes the entry point's
            // single args parameter.
            Assembly.Load("ReLoginApp").EntryPoint.Invoke(null, new object[] { new[] { exePath } });
        }

        [Fact]
        public void StartsTheProgramItIsGiven()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string marker = Path.Combine(dir, "started");
            string script = Path.Combine(dir, "program.sh");
            File.WriteAllText(script, "#!/bin/sh\ntouch '" + marker + "'\n");
            // The script needs execute permission to be started directly.
            Process.Start("chmod", "+x '" + script + "'").WaitForExit();

            RunReLoginApp(script);

            // Polls for up to 5 seconds (50 × 100 ms) rather than assuming the program has run by
            // the time the entry point returns.
            for (int i = 0; i < 50 && !File.Exists(marker); i++)
                Thread.Sleep(100);
            Assert.True(File.Exists(marker));
        }
    }
}
