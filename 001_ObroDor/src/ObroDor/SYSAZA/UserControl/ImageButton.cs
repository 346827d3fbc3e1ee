/*
 * A button whose whole look is a background brush, chosen from three picture URIs according to its
 * state. The static constructor replaces the default template with a Border that paints Background
 * around centred content, so no system chrome covers the picture. UpdateBackground runs whenever a
 * picture property changes and whenever IsMouseOver or IsPressed changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ObroDor.SYSAZA.UserControl
{
    /// <summary>
    /// A button drawn by three pictures (pack URIs): BgNImage when normal, BgOImage under the mouse
    /// and BgPImage when pressed.
    /// </summary>
    public class ImageButton : Button
    {
        /// <summary>
        /// All three properties share OnImageChanged, so setting any picture repaints from the
        /// current state, even if that picture is not the one showing.
        /// </summary>
        public static readonly DependencyProperty BgNImageProperty = DependencyProperty.Register("BgNImage", typeof(string), typeof(ImageButton), new PropertyMetadata(null, OnImageChanged));
        public static readonly DependencyProperty BgOImageProperty = DependencyProperty.Register("BgOImage", typeof(string), typeof(ImageButton), new PropertyMetadata(null, OnImageChanged));
        public static readonly DependencyProperty BgPImageProperty = DependencyProperty.Register("BgPImage", typeof(string), typeof(ImageButton), new PropertyMetadata(null, OnImageChanged));

        static ImageButton()
        {
            // The Border takes Background through a template binding, which is how
            // UpdateBackground's brush reaches the screen.
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            FrameworkElementFactory content = new FrameworkElementFactory(typeof(ContentPresenter));
            content.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            content.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            border.AppendChild(content);
            // Overriding the Template default for this type gives each ImageButton this template
            // unless a style or a local value sets another.
            TemplateProperty.OverrideMetadata(typeof(ImageButton), new FrameworkPropertyMetadata(new ControlTemplate(typeof(ImageButton)) { VisualTree = border }));
        }

        public string BgNImage
        {
            get { return (string)GetValue(BgNImageProperty); }
            set { SetValue(BgNImageProperty, value); }
        }

        public string BgOImage
        {
            get { return (string)GetValue(BgOImageProperty); }
            set { SetValue(BgOImageProperty, value); }
        }

        public string BgPImage
        {
            get { return (string)GetValue(BgPImageProperty); }
            set { SetValue(BgPImageProperty, value); }
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as ImageButton).UpdateBackground();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // IsMouseOver and IsPressed are inherited read-only properties with no callback here,
            // so their changes are caught in this override.
            if (e.Property == IsMouseOverProperty || e.Property == IsPressedProperty)
            {
                UpdateBackground();
            }
        }

        private void UpdateBackground()
        {
            // Pressed takes precedence over hover: a button pressed with the mouse over it shows
            // BgPImage.
            string image = IsPressed ? BgPImage : IsMouseOver ? BgOImage : BgNImage;
            // The text must be an absolute URI such as a pack URI, or new Uri throws; a null or
            // empty picture clears Background and leaves the button transparent.
            Background = string.IsNullOrEmpty(image) ? null : new ImageBrush(new BitmapImage(new Uri(image)));
        }
    }
}
