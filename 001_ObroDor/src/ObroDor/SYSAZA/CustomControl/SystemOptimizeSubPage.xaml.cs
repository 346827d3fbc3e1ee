/*
 * Provides a page of buttons that each start a Windows system tool or Control Panel item in a new
 * process, plus a back button that uses the navigation journal. Every launch sits in a try block
 * whose catch discards the exception, so a tool that can't be started leaves the click with no
 * visible effect.
 */
namespace ObroDor.SYSAZA.CustomControl
{
    using System;
    using System.Diagnostics;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    public partial class SystemOptimizeSubPage : Page
    {
        public SystemOptimizeSubPage()
        {
            this.InitializeComponent();
        }

        private void cleanDisk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Process.Start throws when the executable can't be found or started, and the
                // empty catch absorbs that.
                new Process { 
                    StartInfo = { FileName = "cleanmgr.exe" }
                }.Start();
            }
            catch (Exception)
            {
            }
        }

        private void Firewall_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new Process { 
                    StartInfo = { 
                        FileName = "control.exe",
                        Arguments = "/name Microsoft.WindowsFirewall"
                    }
                }.Start();
            }
            catch (Exception)
            {
            }
        }

        private void NetworkSharing_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                new Process { 
                    StartInfo = { 
                        FileName = "control.exe",
                        Arguments = "/name Microsoft.NetworkAndSharingCenter"
                    }
                }.Start();
            }
            catch (Exception)
            {
            }
        }

        private void powermanager_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // rundll32 runs shell32's Control_RunDLL entry point with powercfg.cpl, which
                // opens the Power Options applet.
                new Process { 
                    StartInfo = { 
                        FileName = "rundll32.exe",
                        Arguments = "shell32.dll,Control_RunDLL powercfg.cpl"
                    }
                }.Start();
            }
            catch (Exception)
            {
            }
        }

        private void SystemOptimBackButton_Click(object sender, RoutedEventArgs e)
        {
            // GoBack throws without an earlier journal entry, hence the CanGoBack check. Unlike
            // the backup page, this handler doesn't mark the event handled.
            if (base.NavigationService.CanGoBack)
            {
                base.NavigationService.GoBack();
            }
        }

        private void windowsupdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // wuapp.exe is tried first, and the Security Center item is tried only if starting
                // it throws. A failure there is swallowed as well.
                new Process { 
                    StartInfo = { FileName = "wuapp.exe" }
                }.Start();
            }
            catch (Exception)
            {
                try
                {
                    new Process { 
                        StartInfo = { 
                            FileName = "control.exe",
                            Arguments = "/name Microsoft.SecurityCenter"
                        }
                    }.Start();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
