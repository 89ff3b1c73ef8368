using System;
using System.Collections;

/// <summary>
/// The example program: its first argument picks what it does.
/// </summary>
static class Program
{
    static int Main(string[] args)
    {
        switch (args.Length > 0 ? args[0] : "")
        {
            case "uninstall":
                // Does the host's part of installutil /u: makes the installer and calls Uninstall
                // with an empty state.
                using (var installer = new RemoveIconsOnUnInstall.RemoveDLSIcon())
                {
                    installer.Uninstall(new Hashtable());
                }
                Console.WriteLine("Uninstalled.");
                return 0;
            default:
                Console.Error.WriteLine("usage: Example.exe uninstall");
                return 2;
        }
    }
}
