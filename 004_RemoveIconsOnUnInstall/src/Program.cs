using System.Collections.Generic;

namespace RemoveIconsOnUnInstall
{
    using System;
    using System.ComponentModel;
    using System.Configuration.Install;
    using System.Diagnostics;
    using System.IO;
    using Microsoft.Win32;

    /// <summary>
    /// Uninstalls Desktop and Start-menu icons, the product's registry entries and its running processes.
    /// </summary>
    [RunInstaller(true)]
    public class RemoveDLSIcon : Installer
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="RemoveDLSIcon" /> class.
        /// </summary>
        public RemoveDLSIcon()
        {
            // Creates the container that Dispose releases.
            this.InitializeComponent();
        }

        /// <summary>
        ///   <para>Performs the installation using the information contained in a state saver.</para>
        /// </summary>
        /// <param name="stateSaver">An <see cref="T:System.Collections.IDictionary" /> used to save installation state information.</param>
        public override void Install(System.Collections.IDictionary stateSaver)
        {
            // No install actions
            base.Install(stateSaver);
        }

        /// <summary>
        ///   <para>Removes the installation of an assembly. </para>
        /// </summary>
        /// <param name="savedState">An <see cref="T:System.Collections.IDictionary" /> containing an installation state.</param>
        /// <exception cref="T:System.Configuration.Install.InstallException">The installation failed, but the installation state is intact. </exception>
        public override void Uninstall(System.Collections.IDictionary savedState)
        {
            // Will perform uninstallation
            base.Uninstall(savedState);

            // Get registry handlers
            RegistryKey softWareKey = Registry.LocalMachine.OpenSubKey("SOFTWARE", true);
            // Opened only to test whether the product key exists.
            RegistryKey RENBETRARegistryKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RENBETRA", true);

            if (RENBETRARegistryKey != null)
            {
                RENBETRARegistryKey.Close();
                // A key cannot delete itself, so the tree is removed through its parent SOFTWARE
                // key. The existence check above avoids the exception DeleteSubKeyTree throws for
                // a missing subkey.
                softWareKey.DeleteSubKeyTree("RENBETRA");
            }
            softWareKey.Close();

            // Check if desktop shortcuts are created and clean-up
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            // SpecialFolder.Desktop resolves only the running user's desktop, so the shared
            // all-users desktop is checked separately.
            string allDesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
            if (File.Exists(Path.Combine(desktopPath, "RENBETRA Cloud Courseware System.lnk")))
            {
                File.Delete(Path.Combine(desktopPath, "RENBETRA Cloud Courseware System.lnk"));
            }
            if (File.Exists(Path.Combine(allDesktopPath, "RENBETRA Cloud Courseware System.lnk")))
            {
                File.Delete(Path.Combine(allDesktopPath, "RENBETRA Cloud Courseware System.lnk"));
            }


            
            // Check if NIITDLS folder created for start menu option
            string programsPath = Environment.GetFolderPath(Environment.SpecialFolder.Programs);

            if (File.Exists(Path.Combine(programsPath, "RENBETRA Cloud Courseware System", "RENBETRA Cloud Courseware System.lnk")))
            {
                File.Delete(Path.Combine(programsPath, "RENBETRA Cloud Courseware System", "RENBETRA Cloud Courseware System.lnk"));
            }

            // Recursive delete also removes anything else left in the folder. Without it, Delete
            // throws when the folder is not empty.
            if (Directory.Exists(Path.Combine(programsPath, "RENBETRA Cloud Courseware System")))
            {
                Directory.Delete(Path.Combine(programsPath, "RENBETRA Cloud Courseware System"), true);
            }

              // StartMenu is the parent of Programs, so this covers a product folder placed
              // directly in the Start menu. Only the shortcut is removed here.
              string startmenuPath = Environment.GetFolderPath(Environment.SpecialFolder.StartMenu);
              if (File.Exists(Path.Combine(startmenuPath, "RENBETRA Cloud Courseware System", "RENBETRA Cloud Courseware System.lnk")))
              {
                  File.Delete(Path.Combine(startmenuPath, "RENBETRA Cloud Courseware System", "RENBETRA Cloud Courseware System.lnk"));
              }
            

             //Kill NIITDLS Process

            Process[] allProcesses = Process.GetProcesses();
            foreach (Process process in allProcesses)
            {
                // Names are upper-cased so any casing matches. The .VSHOST names cover the reader
                // shell running under the Visual Studio hosting process.
                if (process.ProcessName.ToUpper() == "NIITREADERSHELL.VSHOST" ||
                    process.ProcessName.ToUpper() == "NIITREADERSHELL.VSHOST.EXE" ||
                    process.ProcessName.ToUpper() == "NIITREADERSHELL" ||
                    process.ProcessName.ToUpper() == "NIITREADERSHELL.EXE")
                {
                    // Close only releases this Process object's handle and does not stop the
                    // program, so Kill must come first. Kill requests termination without waiting
                    // for the process to exit.
                    process.Kill();
                    process.Close();
                }
            }
        }
    }
}
