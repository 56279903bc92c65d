using System;
using System.IO;

namespace UpdateProcess
{
    /// <summary>
    /// Stand-in for UpdateProcess.exe, the outside program that restarts the host after an update.
    /// It only writes the process name it was given into UpdateProcess.txt beside itself.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string folder = Path.GetDirectoryName(typeof(Program).Assembly.Location);
            File.WriteAllText(Path.Combine(folder, "UpdateProcess.txt"), args.Length > 0 ? args[0] : "");
        }
    }
}
