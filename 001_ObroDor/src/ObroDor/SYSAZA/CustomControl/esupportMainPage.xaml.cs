/*
 * A WPF page that searches an online FAQ service for the text in its search box and lists the
 * matches, with an embedded browser for opening an answer. When the page loads, the search box is
 * filled with the application's model name and a search starts. The first HTTP request asks how
 * many entries match; a nonzero count triggers a second request that fetches that many entries as
 * one page. Both completions are marshalled through the Dispatcher to UpdateData, which rewrites
 * the XmlDataProvider resource the result list binds to and re-enables the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Navigation;
using System.Xml;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// Interaction logic for esupportMainPage.xaml
    /// </summary>
    public partial class esupportMainPage : Page
    {
        /// <summary>
        /// Hosted by the overlay; MainList_Click navigates it to the URL of the clicked entry.
        /// </summary>
        System.Windows.Controls.WebBrowser webBrower;
        /// <summary>
        /// Placed over webBrowserPlacementTarget; this page shows or hides the browser only by
        /// toggling that target's Visibility.
        /// </summary>
        WebBrowserOverlay webWindow;
        /// <summary>
        /// Set once by InitLanguage and sent as the slanguage parameter of both queries.
        /// </summary>
        private string languagecode;
        /// <summary>
        /// A new instance is created for each search, so a later search replaces the reference to
        /// an earlier request.
        /// </summary>
        private HttpContact numberhttp;
        private HttpContact datahttp;
       
        public esupportMainPage()
        {
            InitializeComponent();
            // The overlay must exist before its WebBrowser can be read on the next line.
            webWindow = new WebBrowserOverlay(webBrowserPlacementTarget);
            webBrower = webWindow.WebBrowser;
            InitLanguage();
            // The first search waits for Loaded, so the search box is filled and searched only
            // once the page is shown.
            this.Loaded += new RoutedEventHandler(Pageloaded);
        }

        private void Pageloaded(object sender, RoutedEventArgs e)
        {
            DatabaseSearchBox.Text = (Application.Current as App).gModelName;
            StartSearch();
        }

        private void WebPageChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }
        
       

        private void FindAnswerChecked(object sender, RoutedEventArgs e)
        {

            e.Handled = true;
        }

        private void AskQuestionChecked(object sender, RoutedEventArgs e)
        {

            e.Handled = true;
        }

        /// <summary>
        /// "zh-CHS" maps to "zh-cn" and "zh-CHT" to "zh-tw"; every other language, including other
        /// Chinese tags, falls back to "en".
        /// </summary>
        void InitLanguage()
        {
            string language = App.ApplicationLanguage;
            switch (language)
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
        }

        void StartSearch()
        {
            // These steps lock the list and show a wait cursor until UpdateData restores both.
            // They also hide the browser so the results are visible again.
            this.SearchResultPanel.IsEnabled = false;
            this.SearchResultGrid.Cursor = Cursors.Wait;
            this.webBrowserPlacementTarget.Visibility = Visibility.Hidden;
            this.ModelNameTitleButton.Content = this.DatabaseSearchBox.Text;
            // The keyword is escaped so that spaces or '&' in a model name cannot split the query
            // string.
            string httppath = string.Format("http://support.vendor.example/mobile_app/faq_search_count.aspx?slanguage={0}&keyword={1}", this.languagecode, Uri.EscapeDataString(this.DatabaseSearchBox.Text));
            numberhttp = new HttpContact();
            numberhttp.HttpGetAsync(httppath, null, this.GetListNumberComplete);
        }

        void GetListNumberComplete(object source, StatusEventArgs e)
        {
            if (e.status != false)
            {
                if ((source as HttpContact).result != null && (source as HttpContact).result != "")
                {

                    // The response is expected without an XML declaration, so one is prepended
                    // before parsing.
                    string xmltext = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + (source as HttpContact).result;
                    System.Xml.Linq.XDocument xml = System.Xml.Linq.XDocument.Parse(xmltext);
                    // For example, a body of <R><FAQ_COUNT>12</FAQ_COUNT></R> gives "12" and leads
                    // to SearchData("12"). A failed request, an empty body or "0" falls through to
                    // UpdateData("").
                    string num = xml.Root.Element("FAQ_COUNT").Value;
                    if (num != "0")
                    {
                        // The return skips the not-found fallback below once the data request has
                        // been started.
                        this.Dispatcher.Invoke(new VoidStringDelegate(this.SearchData), new object[] { num });
                        return;
                    }
                }
            }
            this.Dispatcher.BeginInvoke(new VoidStringDelegate(this.UpdateData), new object[] { "" });
        }

        void SearchData(string numstring)
        {
            // The match count is passed as page_size with page_no 1, so every match arrives in a
            // single page; a count of 12 gives page_size=12&page_no=1.
            string httppath = string.Format("http://support.vendor.example/mobile_app/faq_search_info.aspx?slanguage={0}&keyword={1}&page_size={2}&page_no={3}", this.languagecode, Uri.EscapeDataString(this.DatabaseSearchBox.Text), numstring, 1);
            datahttp = new HttpContact();
            datahttp.HttpGetAsync(httppath, null, this.GetListDataComplete);
        }
        void GetListDataComplete(object source, StatusEventArgs e)
        {
            // A failed request or a source that is not an HttpContact ends in the not-found entry.
            if (e.status && source is HttpContact)
            {
                string temp = (source as HttpContact).result;
                this.Dispatcher.BeginInvoke(new VoidStringDelegate(this.UpdateData), new object[] { temp });

            }
            else
            {
                 this.Dispatcher.BeginInvoke(new VoidStringDelegate(this.UpdateData), new object[] { "" });
            }

        }
        delegate void VoidStringDelegate(string message);
        void UpdateData(string temp)
        {
            object item = this.FindResource("CurrentSearchFAQKey");
            if (item is XmlDataProvider)
            {
                XmlDataProvider XDP = item as XmlDataProvider;
                // The old results are removed first, so each search replaces the list rather than
                // appending to it.
                XDP.Document.DocumentElement.RemoveAll();
                XmlDocument temxml = new XmlDocument();
                if (temp != "")
                {
                    temxml.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + temp);

                    foreach (XmlElement node in temxml.DocumentElement.ChildNodes)
                    {

                        // Nodes from the parsed response belong to another document and must be
                        // imported before they can be appended.
                        XmlNode importNode = XDP.Document.ImportNode(node, true);
                        XDP.Document.DocumentElement.AppendChild(importNode);
                    }
                }
                else
                {
                    string notsearchstring = Application.Current.FindResource("BriveriaESupportNoInfoFoundKey") as string;
                    // The localized message is wrapped in CDATA so markup characters in it are not
                    // parsed. The empty PROBLEM, URL and UPDATE_DATE elements mirror the fields of
                    // a real entry.
                    temxml.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?>" + "<BRIVERIA><FAQ_INFO><SUBJECT><![CDATA[" + notsearchstring + "]]></SUBJECT><PROBLEM/><URL/><UPDATE_DATE/></FAQ_INFO></BRIVERIA>");
                    XmlNode importNode = XDP.Document.ImportNode(temxml.DocumentElement.FirstChild, true);
                    XDP.Document.DocumentElement.AppendChild(importNode);
                    
                  
                }
            }

            // This runs on every path, including when the resource is not an XmlDataProvider, so
            // the list is never left disabled.
            this.SearchResultGrid.Cursor = null;
            this.SearchResultPanel.IsEnabled = true;
        }
        private void SearchDatabaseButton_Click(object sender, RoutedEventArgs e)
        {
            this.StartSearch();
            e.Handled = true;
        }

        private void SearchDatabaseClear_Click(object sender, RoutedEventArgs e)
        {
            // Clearing only empties the box; no new search starts until the search button is
            // clicked.
            this.DatabaseSearchBox.Text = "";
            e.Handled = true;
        }

        private void ContactBriveriaClicked(object sender, RoutedEventArgs e)
        {
            this.NavigationService.Navigate(new Uri("pack://application:,,,/Resource/AsuseSupportPage/esupportContactBRIVERIAPage.xaml"));
            e.Handled = true;
        }

        private void MainList_Click(object sender, RoutedEventArgs e)
        {
            // Only clicks from a button named SubButton react; its Tag holds the entry's URL as a
            // string.
            if (e.OriginalSource is Button && (e.OriginalSource as Button).Name == "SubButton" && (e.OriginalSource as Button).Tag != null)
            {
                this.webBrowserPlacementTarget.Visibility = Visibility.Visible;
                webBrower.Navigate(new Uri((e.OriginalSource as Button).Tag as string));
            }
        }

        private void ModelNameTitleButton_Click(object sender, RoutedEventArgs e)
        {
            // Hiding the target hides the browser and returns to the result list; BackButton_Click
            // does the same.
            this.webBrowserPlacementTarget.Visibility = Visibility.Hidden;
        }

        private void BackButton_Click(object sender, RoutedEventArgs e)
        {
            this.webBrowserPlacementTarget.Visibility = Visibility.Hidden;
        }
    }
}
