using System;
using System.Windows;

namespace CheckUpdate
{
    public class App : System.Windows.Application
    {

        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCode()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public static void Main()
        {
            CheckUpdate.App app = new CheckUpdate.App();
            app.Run();
        }
    }
}
