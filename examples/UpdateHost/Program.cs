using System;
using UpdatePanel;

namespace UpdateHost
{
    /// <summary>
    /// A host program: shows the update dialog before it starts and prints how the dialog ended.
    /// The first argument, if given, is the SoftId.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            frmUpdate form = new frmUpdate();
            if (args.Length > 0)
            {
                form.SoftId = args[0];
            }
            Console.WriteLine(form.ShowDialog());
        }
    }
}
