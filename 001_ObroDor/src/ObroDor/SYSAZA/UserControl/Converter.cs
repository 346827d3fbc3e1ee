/*
 * Supplies WPF binding helpers: two multi-value converters size a scroll thumb from its
 * ScrollBar's track, two style selectors choose between a pair of styles from an XML item's Usage
 * attribute, and several value converters turn status strings, hexadecimal result codes and device
 * type names into localized text, brushes or pack image URIs. The converters keep no state between
 * calls. The text converters read their strings from Application.Current resources on every call,
 * so those keys must exist in the application's resources. The status converters share one
 * pattern: the words Pass, Fail, Testing and NotTest are matched first, and any other string is
 * parsed as a hexadecimal code. None of the types call each other.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml;

namespace ObroDor.SYSAZA.UserControl
{
    /// <summary>
    /// Sizes a scroll thumb along the horizontal axis by scaling the ratio of values[0] to the
    /// whole scrollable extent by the track's rendered width.
    /// </summary>
    public class MultiTrackWidthConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[0], values[1] and values[2] must be boxed doubles or the unboxing casts
            // throw. values[4] must be the ScrollBar that owns the track.
            double result = (double)values[0];
            double orgValue = (double)values[0];
            double viewportSize = (double)values[1];
            double minimum = (double)values[2];
            ScrollBar scrollbar = values[4] as ScrollBar;

            // Track is null until the ScrollBar's template has been applied, so the input value is
            // passed through until the track is available.
            if (scrollbar.Track == null)
            {
                return result;
            }

            // ActualWidth is the rendered width, so the result follows layout and is 0 before the
            // first layout pass.
            double maxSize = scrollbar.Track.ActualWidth;

            // When all three inputs are zero the formula would be 0/0, so the unscaled 0 is
            // returned instead.
            if (orgValue != 0.0 || viewportSize != 0.0 || minimum != 0.0)
            {
                // Example: orgValue 20, viewportSize 80, minimum 0 and a 200-pixel track give 20 /
                // (80 - 0 + 20) * 200 = 40 pixels.
                result = (orgValue / (viewportSize - minimum + orgValue)) * maxSize;
            }

            return result;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Vertical counterpart of MultiTrackWidthConverter: it expects the same inputs and uses the
    /// same formula, but scales by the track's ActualHeight.
    /// </summary>
    public class MultiTrackHegithConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            double result = (double)values[0];
            double orgValue = (double)values[0];
            double viewportSize = (double)values[1];
            double minimum = (double)values[2];
            ScrollBar scrollbar = values[4] as ScrollBar;

            if (scrollbar.Track == null)
            {
                return result;
            }

            double maxSize = scrollbar.Track.ActualHeight;

            if (orgValue != 0.0 || viewportSize != 0.0 || minimum != 0.0)
            {
                result = (orgValue / (viewportSize - minimum + orgValue)) * maxSize;
            }

            return result;

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// Gives Style2 to any XML item that carries a non-empty Usage attribute and Style1 to every
    /// other item.
    /// </summary>
    public class TreeViewQuickScanStyleSelector : StyleSelector
    {
        public Style Style1 { get; set; }
        public Style Style2 { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            Style result = Style1;
            // The item must be an XmlElement, or the cast yields null and the call throws.
            // GetAttribute returns an empty string when the attribute is absent, so a missing
            // Usage falls to Style1.
            String myTag = (item as XmlElement).GetAttribute("Usage");
            if (myTag != null && myTag != "")
                result = Style2;
            return result;
        }
    } 

    /// <summary>
    /// Gives Style1 only to XML items whose Usage attribute is exactly "AddFriend", case-sensitive.
    /// All others, including items without the attribute, get Style2.
    /// </summary>
    public class FriendStyleSelector : StyleSelector
    {
        public Style Style1 { get; set; }
        public Style Style2 { get; set; }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            String myTag = (item as XmlElement).GetAttribute("Usage");
            Style result = Style2;
            if (myTag != null && myTag == "AddFriend")
                result = Style1;
            return result;
        }
    } 

    /// <summary>
    /// Converts a scan result into display text or a brush, chosen by the converter parameter:
    /// "Text", "Color", or anything else to pass the value through.
    /// </summary>
    public class ResultTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // UnsetValue lets the binding fall back to the target's default or FallbackValue
            // instead of showing an empty result.
            if (value == null)
                return DependencyProperty.UnsetValue;
            if (parameter as String == "Text")
            {
                // FindResource throws if a key is missing. These three lookups run on every text
                // conversion, even when the matched branch does not need them.
                Object passKey = Application.Current.FindResource("QuickScanPagePassKey");
                Object failKey = Application.Current.FindResource("QuickScanPageFailKey");

                Object diagnosingKey = Application.Current.FindResource("QuickScanPageDiagnosingKey");
                if (value as String == "Pass")
                    return (passKey as String);
                else if (value as String == "Fail")
                    return (failKey as String);
                else if (value as String == "Testing")
                    return (diagnosingKey as String);
                else if (value as String == "NotTest")
                    return (Application.Current.FindResource("QuickScanNotTestKey") as String);
                // Any string that is not one of the four status words must be a hexadecimal number
                // that fits in 32 bits. Otherwise Convert.ToUInt32 throws FormatException or
                // OverflowException. For example, "80000A02" parses to 0x80000A02.
                UInt32 uiValue = System.Convert.ToUInt32((value as String),16);
                // Each recognised code maps to its own resource key, and 0x80000AA0 and 0x80000AA4
                // both map to the not-tested text.
                if(0x80000A01 == uiValue || 0x80000A61 == uiValue)
                    return (Application.Current.FindResource("QuickScanNetWorkNotEnabledKey") as String);
                else if (0x80000A02 == uiValue)
                    return (Application.Current.FindResource("QuickScanNetWorkNoCabledKey") as String);
                else if (0x80000A03 == uiValue || 0x80000A61 == uiValue)
                    return (Application.Current.FindResource("QuickScanNetWorkNoInterentKey") as String);
                else if (0x80000A62 == uiValue)
                    return (Application.Current.FindResource("QuickScanNetWorkNoWiFiKey") as String);
                else if (0x80000AA1 == uiValue)
                    return (Application.Current.FindResource("QuickScanBatteryGoodKey") as String);
                else if (0x80000AA2 == uiValue)
                    return (Application.Current.FindResource("QuickScanBatteryNormalKey") as String);
                else if (0x80000AA3 == uiValue)
                    return (Application.Current.FindResource("QuickScanBatteryChangeKey") as String);
                else if (0x80000AA4 == uiValue)
                    return (Application.Current.FindResource("QuickScanNotTestKey") as String);
                else if (0x80000AA0 == uiValue)
                    return (Application.Current.FindResource("QuickScanNotTestKey") as String);
                // Any parsed code that is not listed above is shown with the fail text.
                return (failKey as String);
            }
            else if (parameter as String == "Color")
            {
                // Default brush, also used for Testing. A new brush is created on every call.
                Brush value1 = new SolidColorBrush(Color.FromRgb(0x3F, 0x3F, 0x3F));
                if (value as String == "Pass")
                    value1 = new SolidColorBrush(Color.FromRgb(0x57,0x90,0x00));
                else if (value as String == "Fail")
                    value1 = new SolidColorBrush(Color.FromRgb(0xD0, 0x0B, 0X0B));
                else if (value as String == "Testing")
                    value1 = new SolidColorBrush(Color.FromRgb(0x3F, 0x3F, 0x3F));
                else if (value as String == "NotTest")
                    value1 = new SolidColorBrush(Color.FromRgb(0xD0, 0x0B, 0X0B));
                else
                {
                    // Same hexadecimal parsing and exceptions as the text branch. Only codes
                    // 0x80000AA1 and 0x80000AA2 get the Pass brush; every other code gets the Fail
                    // brush.
                    UInt32 uiValue = System.Convert.ToUInt32((value as String), 16);
                    if (uiValue == 0x80000AA1 || uiValue == 0x80000AA2)
                        value1 = new SolidColorBrush(Color.FromRgb(0x57, 0x90, 0x00));
                    else
                    value1 = new SolidColorBrush(Color.FromRgb(0xD0, 0x0B, 0X0B));
                }
                return value1;
            }
            // With a null or unrecognised parameter, the value is returned unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way converter: a TwoWay or OneWayToSource binding throws here.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Chooses the label of a start/cancel button from a state attribute. The label switches to the
    /// cancel text only while the bound XmlAttribute's Value is exactly "Start".
    /// </summary>
    public class DetailScanButtonContentConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;
            // Idle label for every case except the "HomePage" parameter, which swaps in its own
            // idle text below.
            String result = (Application.Current.FindResource("QuickScanPageStartKey") as string);
            if (parameter is String)
            {
                Object startKey = Application.Current.FindResource("HomePageAutoDiagnosticKey");
                Object stopkey = Application.Current.FindResource("QuickScanPageCancelKey");
                // The "HomePage" parameter returns early with the home page label pair. Any other
                // string parameter falls through to the generic rule below.
                if (parameter as String == "HomePage")
                {
                    result = (startKey as String);
                    if((value is XmlAttribute) && (value as XmlAttribute).Value == "Start")
                    {
                        result = (stopkey as String);
                    }
                    return result;
                }
            }
            // A value that is not an XmlAttribute, or any Value other than "Start", keeps the idle
            // label.
            if ((value is XmlAttribute) && (value as XmlAttribute).Value == "Start")
            {
                Object stopkey = Application.Current.FindResource("QuickScanPageCancelKey");
                result = (stopkey as String);
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Maps a scan status or hexadecimal result code to a pack URI string for the status icon. A
    /// null result leaves the image empty.
    /// </summary>
    public class QuickScanImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;
            if (value is string)
            {
                String sValue = value as string;
                // Matching is case-insensitive through ToUpper, so "pass", "Pass" and "PASS" all
                // select the check image.
                if (sValue.ToUpper() == "PASS")
                    return "pack://application:,,,/UIPicResource;Component/PicRes/briveria_quick_diagnostic_list_check.png";
                else if (sValue.ToUpper() == "FAIL")
                    return "pack://application:,,,/UIPicResource;Component/PicRes/briveria_quick_diagnostic_list_failed.png";
                else if (sValue.ToUpper() == "TESTING")
                    return "pack://application:,,,/UIPicResource;Component/PicRes/briveria_quick_diagnostic_list_refresh.png";
                else if (sValue.ToUpper() == "NOTTEST")
                    return null;
                // Other strings must be hexadecimal codes; a non-hex string throws
                // FormatException. For example, "80000AA2" gives the check image and "80000A02"
                // gives the failed image.
                UInt32 uiValue = System.Convert.ToUInt32(value as string, 16);
                if (uiValue == 0x80000AA1 || uiValue == 0x80000AA2)
                    return "pack://application:,,,/UIPicResource;Component/PicRes/briveria_quick_diagnostic_list_check.png";
                else if (sValue.ToUpper() != " ")
                    return "pack://application:,,,/UIPicResource;Component/PicRes/briveria_quick_diagnostic_list_failed.png";
                return null;
            }
            // A non-string value is returned unchanged.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Looks up an image URI by device type and by an index passed as the converter parameter.
    /// </summary>
    public class DeviceImageConverter : IValueConverter
    {
        /// <summary>
        /// Each device array holds six URIs in the same order: 0 the base image, 1 to 3 the three
        /// images shared by all devices, 4 the _d variant and 5 the white variant. The parameter
        /// indexes this order.
        /// </summary>
        protected string[] Pad = new string[] {"pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_n.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_o.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_p.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad_d.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad_white.png"};

        protected string[] NoteBook = new string[] {"pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_n.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_o.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_p.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb_d.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb_white.png"};

        protected string[] AIO = new string[] {"pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_n.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_o.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_p.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio_d.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio_white.png"};

        protected string[] PC = new string[] {"pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_n.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_o.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_p.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc_d.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc_white.png"};

        protected string[] Phone = new string[] {"pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_n.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_o.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/briveria_help_homeadmin_defeat_btn_p.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone_d.png",
        "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone_white.png"};

        /// <summary>
        /// Example: value "PC" with parameter "5" returns PC[5], the white PC image.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;
            if (value is string)
            {
                String sValue = value as string;
                if (parameter is string)
                {
                    string sparam = parameter as string;
                    string sValue1 = "";
                    switch (sValue)
                    {
                        case "Pad":
                            // int.Parse throws FormatException on a non-numeric parameter, and an
                            // index outside 0 to 5 throws IndexOutOfRangeException.
                            sValue1 = this.Pad[int.Parse(sparam)];
                            break;
                        case "PC":
                            sValue1 = this.PC[int.Parse(sparam)];
                            break;
                        case "Phone":
                            sValue1 = this.Phone[int.Parse(sparam)];
                            break;
                        case "AIO":
                            sValue1 = this.AIO[int.Parse(sparam)];
                            break;
                        case "NoteBook":
                            sValue1 = this.NoteBook[int.Parse(sparam)];
                            break;
                        // Device names are case-sensitive. Any other name, including "NB" or "PAD"
                        // as used by XMLToDeviceImageConverter, yields an empty string.
                        default:
                            sValue1 = "";
                            break;
                    }
                    return sValue1;
                }
            }
            // Reached when the value is not a string or the parameter is missing or not a string;
            // the value is passed through.
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Maps a device type from XML data to a device image URI, or to the white variant when the
    /// parameter is "White". Its keys are "AIO", "NB", "PAD" and "PHONE", unlike the names used by
    /// DeviceImageConverter.
    /// </summary>
    public class XMLToDeviceImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return DependencyProperty.UnsetValue;
            string sValue = "";
            // The white branch returns early, so the plain-image branch below runs only for other
            // parameters.
            if (parameter is string && (parameter as string == "White") && value is string)
            {
                string type = value as string;
                if (type == "AIO")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio_white.png";
                }
                else if (type == "NB")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb_white.png";
                }
                else if (type == "PAD")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad_white.png";
                }
                else if (type == "PHONE")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone_white.png";
                }
                else
                {
                    // Any unlisted type, including "PC" and an empty string, falls back to the PC
                    // image.
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc_white.png";
                }
                return sValue;
            }
            if (value is string)
            {
                string type = value as string;
                if (type == "AIO")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_aio.png";
                }
                else if (type == "NB")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_nb.png";
                }
                else if (type == "PAD")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pad.png";
                }
                else if (type == "PHONE")
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_phone.png";
                }
                else
                {
                    sValue = "pack://application:,,,/UIPicResource;Component/PicRes/homeadmin_server_pc.png";
                }
            }
            // A non-string value returns an empty string rather than the value itself, unlike the
            // other converters here.
            return sValue;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
