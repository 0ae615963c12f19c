using System;
using System.Diagnostics;
using Infrastructure.Environment;

namespace UpdateKL.Infrastructure.Environment
{
    public class ProcessInvoker : IProcessInvoker
    {
        public void Start(string name, string arguments)
        {
            // Relative names and arguments resolve against the application folder, not the current
            // directory.
            // The handle is released at once; the started process runs on.
            Process.Start(new ProcessStartInfo(name, arguments) { CreateNoWindow = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory })?.Dispose();
        }
    }
}
