using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using ceTe.BelleTor.Viewer;
using ClientShell.ClientIDInterfaces.GetCPUID;
using ClientShell.ClientIDInterfaces.GetMACID;
using ClientShell.Security;
using Nortaria.Components.Miscellaneous;
using Nortaria.Components.Reader;

/// <summary>
/// The example program: its first argument picks what it does.
/// </summary>
static class Program
{
    [STAThread]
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
            case "book":
                if (args.Length != 4) break;
                return Book(args[1], args[2], args[3]);
            case "view":
                if (args.Length != 2) break;
                View(args[1]);
                return 0;
        }
        Console.Error.WriteLine("usage: Example.exe uninstall | book <studentId> <encryptedBook> <destinationFolder> | view <file.pdf>");
        return 2;
    }

    /// <summary>
    /// Shows the PDF in a form filled by a PdfViewer.
    /// </summary>
    static void View(string file)
    {
        Form form = new Form { Text = Path.GetFileName(file), Size = new System.Drawing.Size(800, 900) };
        PdfViewer viewer = new PdfViewer { Dock = DockStyle.Fill };
        form.Controls.Add(viewer);
        viewer.Open(file);
        Application.Run(form);
    }

    /// <summary>
    /// Decrypts the book with this machine's IDs, extracts it and validates the folder.
    /// </summary>
    static int Book(string studentId, string encryptedBook, string destinationFolder)
    {
        SecurityUtilities security = new SecurityUtilities(studentId, new GetMACID().GeClienttMACID(), new GetCPUID().GeClienttCPUID());
        // The decrypted archive keeps the book's file name, which names the extracted folder.
        string decrypted = Path.Combine(Path.GetTempPath(), Path.GetFileName(encryptedBook));
        if (!security.DecryptEBook(encryptedBook, decrypted)) return 1;
        Directory.CreateDirectory(destinationFolder);
        string destination = Path.GetFullPath(destinationFolder) + Path.DirectorySeparatorChar;
        string folder = Path.Combine(destination, new ZIPExtracter().ExtractEBook(decrypted, destination));
        File.Delete(decrypted);
        bool valid = new EPubValidator().ValidateEPub(folder);
        Console.WriteLine(folder);
        Console.WriteLine(valid ? "valid EPub" : "not a valid EPub");
        return valid ? 0 : 1;
    }
}
