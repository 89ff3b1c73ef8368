/*
 * Tests SecurityUtilities built from a student ID and this machine's MAC and CPU IDs. It covers
 * encrypted saves read back by every loader, files that another student cannot read, and
 * decryption of a book and a registry value that were encrypted with the key and IV from
 * CryptoKeyGeneratorClass. It also checks that the machine IDs come from this machine and that the
 * installer's bitmap resources load. ClosingForms lets a test count and close the message boxes a
 * call opens.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using ClientShell.ClientIDInterfaces.GetCPUID;
using ClientShell.ClientIDInterfaces.GetMACID;
using ClientShell.Security;
using CryptoKeyGeneratorMain;
using EncryptionInnerCore;
using Microsoft.Win32;
using Xunit;

public class SecurityUtilitiesTests
{
    /// <summary>
    /// Both IDs are read once and shared by every test in the class.
    /// </summary>
    static readonly string MacId = new GetMACID().GeClienttMACID();
    static readonly string CpuId = new GetCPUID().GeClienttCPUID();

    static string TempFile()
    {
        // Only a unique path is made here; the file itself is created by whatever writes to it.
        return Path.Combine(Path.GetTempPath(), "cs" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>
    /// Runs the action with a timer on this thread that closes any form it opens, such as a
    /// message box; returns how many it closed.
    /// </summary>
    internal static int ClosingForms(Action action)
    {
        int closed = 0;
        // Forms already open are remembered so that only those the action opens get closed.
        Form[] before = Application.OpenForms.Cast<Form>().ToArray();
        // A Windows Forms timer ticks on this thread's message loop, so its ticks run only while
        // the action pumps messages, for example inside a modal message box.
        using (Timer timer = new Timer { Interval = 200 })
        {
            timer.Tick += delegate
            {
                // ToArray copies the list first, because closing a form changes OpenForms during
                // the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().Except(before).ToArray()) { form.Close(); closed++; }
            };
            timer.Start();
            action();
        }
        return closed;
    }

    [Fact]
    public void SavedFilesAreEncryptedAndEachLoaderReadsThemBack()
    {
        SecurityUtilities security = new SecurityUtilities("S1", MacId, CpuId);
        XDocument doc = new XDocument(new XElement("Books", new XElement("Book", new XElement("Title", "Algebra"))));
        string docFile = TempFile(), elementFile = TempFile();

        Assert.True(security.SaveXDocument(doc, docFile));
        Assert.True(security.SaveXElement(doc.Root, elementFile));

        // The saved file must not hold the title as plain text.
        Assert.DoesNotContain("Algebra", File.ReadAllText(docFile));
        Assert.Equal("Algebra", (string)security.LoadXDocument(docFile).Root.Element("Book").Element("Title"));
        Assert.Equal("Algebra", security.LoadXMLDocument(docFile).SelectSingleNode("/Books/Book/Title").InnerText);
        Assert.Equal("Algebra", (string)security.LoadXElement(elementFile).Element("Book").Element("Title"));
        // The DataSet loader turns each Book element into a row of a table named "Book", with
        // Title as a column.
        Assert.Equal("Algebra", security.LoadXmlIntoDataSet(docFile).Tables["Book"].Rows[0]["Title"]);
    }

    [Fact]
    public void FileSavedForOneStudentIsNotReadForAnother()
    {
        string file = TempFile();
        // The file is encrypted with S1's key, so S2's key does not decrypt it.
        new SecurityUtilities("S1", MacId, CpuId).SaveXDocument(new XDocument(new XElement("Books")), file);
        SecurityUtilities other = new SecurityUtilities("S2", MacId, CpuId);
        string log = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogHandledEx.log");
        // Deleting the log first means the check below sees only entries made by this test.
        File.Delete(log);

        // LoadXDocument fails quietly with null and opens no form, while LoadXMLDocument returns
        // null and shows one message box.
        Assert.Equal(0, ClosingForms(() => Assert.Null(other.LoadXDocument(file))));
        Assert.Equal(1, ClosingForms(() => Assert.Null(other.LoadXMLDocument(file))));
        // The failure is logged through ExceptionPolicy under the LogHandledEx policy, whose log
        // file sits in the base folder.
        Assert.Contains("LoadXMLDocument", File.ReadAllText(log));
    }

    [Fact]
    public void DecryptEBookGivesTheOriginalBytes()
    {
        // keys[0] is the Base64 key and keys[1] the IV, in the order EncryptByte takes them.
        string[] keys = new CryptoKeyGeneratorClass().KeyGenerator("S1", MacId, CpuId);
        byte[] book = Encoding.ASCII.GetBytes("PK\u0003\u0004 not really a zip, but bytes all the same");
        string source = TempFile(), destination = TempFile();
        // The source file holds raw ciphertext, the form DecryptFileMemory reads.
        File.WriteAllBytes(source, new CryptoWrapperClass().EncryptByte(keys[0], book, keys[1]));

        Assert.True(new SecurityUtilities("S1", MacId, CpuId).DecryptEBook(source, destination));
        Assert.Equal(book, File.ReadAllBytes(destination));
    }

    [Fact]
    public void RegistryValueIsReadBackDecrypted()
    {
        string[] keys = new CryptoKeyGeneratorClass().KeyGenerator("S1", MacId, CpuId);
        // The registry holds the ciphertext as Base64, the form DecryptString takes.
        string encrypted = Convert.ToBase64String(new CryptoWrapperClass().EncryptByte(keys[0], Encoding.UTF8.GetBytes("licence-42"), keys[1]));
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\ClientShellTest").SetValue("Serial", encrypted);
        try
        {
            Assert.Equal("licence-42", new SecurityUtilities("S1", MacId, CpuId).GetDecryptedRegistryKeyValue("Serial", @"SOFTWARE\ClientShellTest"));
        }
        finally
        {
            // The test key is deleted even when the assertion fails.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\ClientShellTest");
        }
    }

    [Fact]
    public void MachineIdsComeFromThisMachine()
    {
        // PhysicalAddress.ToString gives uppercase hex with no separators, so the MAC ID must
        // match that form for one of the Ethernet interfaces.
        Assert.Contains(MacId, NetworkInterface.GetAllNetworkInterfaces()
            .Where(n => n.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
            .Select(n => n.GetPhysicalAddress().ToString()));
        Assert.NotEqual("Unknown", CpuId);
        Assert.NotEqual("", CpuId);
    }

    [Fact]
    public void PackageInstallerResourcesAreBitmaps()
    {
        Assert.NotNull(PackageInstaller.Properties.Resources.bg_black);
        Assert.NotNull(PackageInstaller.Properties.Resources.close_button);
    }
}
