/*
 * Code-behind for a quick-scan page that starts or stops a diagnostic run, clears results and
 * opens help for failed items. Every action goes through the shared TestWrapper on the App
 * instance, whose QuickScanDocument is also the page's binding source. Failed items carry an XML
 * node in a button's Tag. ViewDetailButton_Clicked reads a numeric Result from it and asks
 * ErrorCodeConverter for a help page name. Troubleshooting buttons instead launch msdt.exe with a
 * category-specific command line.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;

using ObroDor.SYSAZA.Wrapper; 

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Interaction logic for QuickScanMainPage.xaml
    /// </summary>
    public partial class QuickScanMainPage : Page
    {
        /// <summary>
        /// Field initializers run before the constructor, so this resource lookup happens on every
        /// page construction; FindResource throws if the key is absent from application resources.
        /// </summary>
        private string startstring = Application.Current.FindResource("QuickScanPageStartKey") as string;
        public QuickScanMainPage()
        {
            InitializeComponent();
            // Set after InitializeComponent so the XAML bindings resolve against the wrapper's
            // QuickScanDocument, which the wrapper keeps updating as tests run.
            DataContext = (Application.Current as App).TestWrapper.QuickScanDocument;
        }
        
        private void RemoteConnectBackButton_Click(object sender, RoutedEventArgs e)
        {
            // GoBack throws when there is no back entry, hence the guard; when nothing is behind
            // this page the click is only marked handled.
            if (NavigationService.CanGoBack)
            {
                NavigationService.GoBack();
            }
            e.Handled = true;
        }
        
        private void StartOrPauseBtn_Click(object sender, RoutedEventArgs e)
        {
            if (sender is Button)
            {
                // The button's caption doubles as its state: when it equals the start caption the
                // click scans and then starts, and any other caption is treated as a stop request.
                if ((sender as Button).Content as string == startstring)
                {                   
                    (Application.Current as App).TestWrapper.ScanAll();
                    (Application.Current as App).TestWrapper.StartTest();
                }
                else
                {
                    // The static cancel flag is raised before StopTestItem, so any code polling
                    // gNeedCancel sees it while the current item is being stopped.
                    ObroDor.SYSAZA.Wrapper.Wrapper.gNeedCancel = true;
                    (Application.Current as App).TestWrapper.StopTestItem();
                }
            }

            e.Handled = true;
        }

        private string GetLanguagePath()
        {
            string languagecode = "en";
            // Maps the app language to the folder name under Resource/Html; for example "zh-CHT"
            // gives "zh-tw", and every unlisted language, including null, falls back to "en".
            switch (App.ApplicationLanguage)
            {
                case "zh-CHS":
                    languagecode = "zh-cn";
                    break;
                case "zh-CHT":
                    languagecode = "zh-tw";
                    break;
                default:
                    languagecode = "en";
                    break;
            }

            return languagecode;
        }
        
       
        
        /// <summary>
        /// One handler serves buttons inside item templates: OriginalSource is the button actually
        /// clicked, and its Name selects the detail or troubleshooting branch.
        /// </summary>
        private void ViewDetailButton_Clicked(object sender, RoutedEventArgs e)
        {
            if(e.OriginalSource is Button)
            {
                Button currentbutton = e.OriginalSource as Button;
                if (currentbutton.Name == "DetailButton")
                {                 
                    if (currentbutton.Tag is System.Xml.XmlElement)
                    {
                        // Only a Tag element whose second child node has an element first child
                        // with a Result attribute is used; any other shape leaves the click
                        // unhandled.
                        if (currentbutton.Tag is System.Xml.XmlElement
                           && (currentbutton.Tag as System.Xml.XmlElement).ChildNodes[1] != null
                           && (currentbutton.Tag as System.Xml.XmlElement).ChildNodes[1].FirstChild is System.Xml.XmlElement
                           && (((currentbutton.Tag as System.Xml.XmlElement).ChildNodes[1].FirstChild as System.Xml.XmlElement)).HasAttribute("Result"))
                        {
                            string errorcode = ((currentbutton.Tag as System.Xml.XmlElement).ChildNodes[1].FirstChild as System.Xml.XmlElement).GetAttribute("Result");
                            ErrorCodeConverter ct = new ErrorCodeConverter();
                            // Result is parsed as a decimal uint, so a non-numeric value makes
                            // uint.Parse throw. For example "2147483905" is 0x80000101, which the
                            // table maps to "CMOS.html".
                            string errorfilename = ct.GetErrorFileName(uint.Parse(errorcode));
                            if (errorfilename != "")
                            {
                                string dirFilePath = this.GetType().Assembly.Location;
                                dirFilePath = dirFilePath.Substring(0, dirFilePath.LastIndexOf("\\"));
                                dirFilePath = dirFilePath.Replace("\\", "/");


                                string filepath = string.Format("file:///{0}/Resource/Html/{1}/{2}", dirFilePath, GetLanguagePath(), errorfilename);
                                // Process.Start with a file URI hands it to the shell, so the page
                                // opens in whatever program handles that URI.
                                Process.Start(filepath);
                                e.Handled = true;
                                return;

                            }
                            else
                            {
                                string TitleShowing = "Diagnostic Fail Detail";
                                // Reached for codes absent from the table and for 0x80000401,
                                // whose entry has an empty file name; for example 2147484673
                                // prints as "Unknown error code 0x80000401".
                                string Result = string.Format("Unknown error code 0x{0:X}", uint.Parse(errorcode));
                                var messageWindow = new SelsaRel.Resource.testwindow.MessageWindow2(TitleShowing, Result, 0);
                                messageWindow.Show();
                                return;
                               
                            }
                        }
                    }
                }
                else if (currentbutton.Name == "TroubleShootingButton")
                {
                    // Here the Tag is an attribute whose value names the troubleshooting category;
                    // each known category fills in msdt.exe arguments for one built-in
                    // troubleshooter.
                    if(currentbutton.Tag is System.Xml.XmlAttribute)
                    {
                        string category = (currentbutton.Tag as System.Xml.XmlAttribute).Value ;
                        Process process = new Process();
                        if(category == "InternetTroubleShooting")
                        {
                            process.StartInfo.FileName = "msdt.exe";
                            process.StartInfo.Arguments = "-ep TSControlPanel -id NetworkDiagnosticsWeb";
                           
                           
                        }
                        else if(category == "PowerImprove")
                        {
                            process.StartInfo.FileName = "msdt.exe";
                            process.StartInfo.Arguments = "-ep TSControlPanel -id PowerDiagnostic";
                            
                        }
                        else if(category == "AudioRecord")
                        {
                            process.StartInfo.FileName = "msdt.exe";
                            // The troubleshooter definition file is located under the Windows
                            // folder returned for this machine instead of a fixed drive.
                            process.StartInfo.Arguments = "-ep TSControlPanel -path " + Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Diagnostics\Index\AudioRecordingDiagnostic.xml";
                        }
                        else if(category == "AudioPlay")
                        {
                            process.StartInfo.FileName = "msdt.exe";
                            process.StartInfo.Arguments = "-ep TSControlPanel -path " + Environment.GetFolderPath(Environment.SpecialFolder.Windows) + @"\Diagnostics\Index\\AudioPlaybackDiagnostic.xml";
                        }
                        process.Start();
                        // Dispose only releases this Process object's handle; the launched
                        // troubleshooter keeps running.
                        process.Dispose();
                    }
                    e.Handled = true;
                }
            }
        }
        
      
        private void ClearResultButton_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).TestWrapper.InitTest();
            e.Handled = true;
        }

        private void ConnectAsuseSupportButton_Click(object sender, RoutedEventArgs e)
        {
            // A new page instance is created on each click, so the support page never keeps state
            // between visits.
            Page esuppage = new esupportMainPage();
            NavigationService.Navigate( esuppage);
            e.Handled = true;
        }

        private void PrintReportButton_Click(object sender, RoutedEventArgs e)
        {

            // Only marks the click handled so it does not bubble further.
            e.Handled = true;
        }

        private void TroubleShot_Click(object sender, RoutedEventArgs e)
        {
            Process process = new Process();
            // Opens the Control Panel troubleshooting list instead of a single troubleshooter.
            process.StartInfo.FileName = "control.exe";
            process.StartInfo.Arguments = "/name Microsoft.Troubleshooting";
            process.Start();
            process.Dispose();
            e.Handled = true;
        }
        private void TreeViewScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if(e.OriginalSource is ScrollViewer)
            {
                if((e.OriginalSource as ScrollViewer).Name == "ListScorllViewer")
                 {
                 }
                    
            }
        }
        
    }
    
    public class ErrorCodeConverter
    {
        /// <summary>
        /// Lookup table from groups of codes to help file names; GetErrorFileName searches it in
        /// insertion order.
        /// </summary>
        public List<ErrorCode> ConverterData = new List<ErrorCode>();
        public string errorPageUriString = "";
        public ErrorCodeConverter()
        {
            // The whole table is rebuilt in each constructor, and the detail handler creates a new
            // converter on every click.
            ConverterData.AddRange(new List<ErrorCode>
                                       {
                                           new ErrorCode(new List<uint>{0x80000A23}, "A23_Battery.html"),
                                           new ErrorCode(new List<uint>{0x80000701, 0x80000761}, "701_Network.html"),
                                           new ErrorCode(new List<uint>{0x80000702}, "702_Network.html"),
                                           new ErrorCode(new List<uint>{0x80000703, 0x80000763}, "703_Network.html"),
                                           new ErrorCode(new List<uint>{0x80000762}, "762_Network.html"),
                                           new ErrorCode(new List<uint>{0x80000301, 0x80000302, 0x80000303}, "303_Memroy.html"),
                                           new ErrorCode(new List<uint>{0x80000304}, "304_Memroy.html"),
                                           new ErrorCode(new List<uint>{0x80000101, 0x80000102}, "CMOS.html"),
                                           new ErrorCode(new List<uint>{0x80000201, 0x80000202, 0x80000203, 0x80000204,
                                                       0x80000205, 0x80000206, 0x80000207, 0x80000208, 0x80000209}, "CPU.html"),
                                           new ErrorCode(new List<uint>{0x80000401}, ""),
                                           new ErrorCode(new List<uint>{0x80000402, 0x80000403, 0x80000404, 0x80000405, 0x80000407}, "402-405-407_SMART.html"),
                                           new ErrorCode(new List<uint>{0x80000406, 0x80000408, 0x80000409, 0x80000410, 0x80000411, 0x80000412, 0x80000413, 0x80000414, 0x80000415, 0x80000416, 0x80000417, 0x80000418, 0x80000419, 0x80000420, 0x80000421, 0x80000422, 0x80000423, 0x80000424, 0x80000425, 0x80000426, 0x80000427, 0x80000428, 0x80000429}, "406-408-429_SMART.html"),
                                           new ErrorCode(new List<uint>{0x80000501, 0x80000502, 0x80000503, 0x80000504, 0x80000505, 0x80000506, 0x80000507, 0x80000508}, "501-508_USB.html"),
                                           new ErrorCode(new List<uint>{0x80000509, 0x80000510, 0x80000511, 0x80000512, 0x80000513, 0x80000514, 0x80000515, 0x80000516}, "509-516_USB.html")});
        }

        /// <summary>
        /// Returns the file name of the first entry that contains the code, or "" when none does. A
        /// matched entry with an empty file name also gives "", so callers cannot tell that case
        /// from an unknown code.
        /// </summary>
        public string GetErrorFileName(uint errorcode)
        {
            string fileName = "";
            foreach (var error in ConverterData)
            {
                if (error.ContainErrorCode(errorcode))
                {
                    fileName = error.FilePath;
                    break;
                }
            }

            return fileName;
        }
    }

    public class ErrorCode
    {
        /// <summary>
        /// Holds the caller's list itself without copying it, so later changes to that list change
        /// what ContainErrorCode matches.
        /// </summary>
        public List<uint> errorcode ;
        public string FilePath;
        public ErrorCode(List<uint> ecode, string inputFilePath)
        {
            errorcode = ecode;
            FilePath = inputFilePath;
        }

        /// <summary>
        /// Scans the whole list without stopping at the first match, so duplicate codes do not
        /// change the result; a null list makes the foreach throw.
        /// </summary>
        public bool ContainErrorCode(uint inputcode)
        {
            bool IsContained = false;
            foreach (uint code in errorcode)
            {
                if (code == inputcode)
                {
                    IsContained = true;
                }
            }
            return IsContained;
        }


    }
}
