/*
 * Provides a page whose backup and restore buttons open a Windows Control Panel item chosen by the
 * OS version that Environment.OSVersion reports. Its back button returns through the navigation
 * journal.
 */
namespace ObroDor.SYSAZA.CustomControl
{
    using SelsaRel.Resource.testwindow;
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public partial class SystemBackup : Page
    {
        public SystemBackup()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Version 6.3 opens File History, a version comparing above 6.3 shows the unsupported
        /// message, and a lower one such as 6.1 opens Backup and Restore. The first test checks
        /// only Major and Minor, so a reported 6.3.9600 opens File History even though it compares
        /// greater than Version("6.3").
        /// </summary>
        private void BackupSystemButton_Click(object sender, RoutedEventArgs e)
        {
            if ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor == 3))
            {
                // The using block disposes the Process object after Start returns, and the
                // launched Control Panel window keeps running.
                using (Process process = new Process { 
                    StartInfo = { 
                        FileName = "control.exe",
                        Arguments = "/name Microsoft.FileHistory"
                    }
                })
                {
                    process.Start();
                }
            }
            else if (Environment.OSVersion.Version.CompareTo(new Version("6.3")) > 0)
            {
                string str = Application.Current.FindResource("BriveriaBackupPageUnSupportKey") as string;
                new MessageWindow2("", str, 0).ShowDialog();
            }
            else
            {
                using (Process process = new Process { 
                    StartInfo = { 
                        FileName = "control.exe",
                        Arguments = "/name Microsoft.BackupAndRestoreCenter"
                    }
                })
                {
                    process.Start();
                }
            }
            e.Handled = true;
        }

        private void BackWardButton_Click(object sender, RoutedEventArgs e)
        {
            if (base.NavigationService.CanGoBack)
            {
                base.NavigationService.GoBack();
            }
            // Handled is set whether or not there was a page to go back to.
            e.Handled = true;
        }

        /// <summary>
        /// Opens the same targets as the backup button, but with a different unsupported test:
        /// Major 7 or more, or any Minor of 3 or more outside 6.3. For example, 10.0 and 6.4 show
        /// the message, while 6.1 and 5.1 open Backup and Restore.
        /// </summary>
        private void RestoreSystemButton_Click(object sender, RoutedEventArgs e)
        {
            if ((Environment.OSVersion.Version.Major == 6) && (Environment.OSVersion.Version.Minor == 3))
            {
                using (Process process = new Process { 
                    StartInfo = { 
                        FileName = "control.exe",
                        Arguments = "/name Microsoft.FileHistory"
                    }
                })
                {
                    process.Start();
                }
            }
            else if ((Environment.OSVersion.Version.Major >= 7) || (Environment.OSVersion.Version.Minor >= 3))
            {
                string str = Application.Current.FindResource("BriveriaBackupPageUnSupportKey") as string;
                new MessageWindow2("", str, 0).ShowDialog();
            }
            else
            {
                using (Process process = new Process { 
                    StartInfo = { 
                        FileName = "control.exe",
                        Arguments = "/name Microsoft.BackupAndRestoreCenter"
                    }
                })
                {
                    process.Start();
                }
            }
            e.Handled = true;
        }
    }
}
