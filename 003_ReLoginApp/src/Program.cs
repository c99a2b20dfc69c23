using System;
using System.Diagnostics;
using System.IO;

namespace ReLoginApp
{
    class Program
    {
        static void Main(string[] args)
        {
            try
            {
#if DEBUG
                Debug.WriteLine("[ReLoginApp]_args.Length:" + args.Length);
#endif
                if (args.Length > 0)
                {
                    System.Threading.Thread.Sleep(2000);
                    string _exePath = args[0];
#if DEBUG
                    Debug.WriteLine("[ReLoginApp]_exePath:" + _exePath);
#endif
                    if (File.Exists(_exePath))
                    {
                        Process.Start(_exePath);
                    }
                }
            }
            catch (Exception _ex)
            {
                Debug.WriteLine("[ReLoginApp]:" + _ex.ToString());
            }
        }
    }
}
