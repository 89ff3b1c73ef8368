using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using RemoveIconsOnUnInstall;
using Xunit;

public class RemoveDLSIconTests
{
    [Fact]
    public void UninstallRemovesKeyShortcutAndProcess()
    {
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RENBETRA").SetValue("Installed", "1");
        string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        Directory.CreateDirectory(desktop);
        string shortcut = Path.Combine(desktop, "RENBETRA Cloud Courseware System.lnk");
        File.WriteAllText(shortcut, "");
        // The shared desktop's shortcut; Mono names no shared desktop, so it stands in the current folder.
        string shared = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory), "RENBETRA Cloud Courseware System.lnk");
        File.WriteAllText(shared, "");
        // A process of the reader shell's name: a copy of sleep under that name.
        string shell = Path.Combine(Path.GetTempPath(), "NIITReaderShell");
        File.Copy("/bin/sleep", shell, true);
        Process.Start("chmod", "+x " + shell).WaitForExit();
        Process process = Process.Start(shell, "60");

        new RemoveDLSIcon().Uninstall(new Hashtable());

        Assert.Null(Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RENBETRA"));
        Assert.False(File.Exists(shortcut));
        Assert.False(File.Exists(shared));
        Assert.True(process.WaitForExit(5000));
    }
}
