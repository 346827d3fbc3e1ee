using System.Windows;
using System.Windows.Controls;

namespace ObroDor.SYSAZA.CustomControl
{
    /// <summary>
    /// A borderless window holding a WebBrowser over the placement target: owned by the target's
    /// window, following the owner's moves and the target's size, visible only while the target is,
    /// closed when the target unloads. It attaches when the target loads into its window.
    /// </summary>
    public class WebBrowserOverlay
    {
        private FrameworkElement _placementTarget;
        private Window _window;
        private bool _closed;

        public WebBrowser WebBrowser { get; private set; }

        public WebBrowserOverlay(FrameworkElement placementTarget)
        {
            _placementTarget = placementTarget;
            WebBrowser = new WebBrowser();
            _window = new Window
            {
                WindowStyle = WindowStyle.None,
                ResizeMode = ResizeMode.NoResize,
                ShowInTaskbar = false,
                Content = WebBrowser
            };
            _placementTarget.Loaded += (sender, e) => Attach();
            _placementTarget.SizeChanged += (sender, e) => OnSizeLocationChanged();
            _placementTarget.IsVisibleChanged += (sender, e) => OnVisibleChanged();
            _placementTarget.Unloaded += (sender, e) =>
            {
                _closed = true;
                _window.Close();
            };
        }

        private void Attach()
        {
            if (_closed)
            {
                return;
            }
            _window.Owner = Window.GetWindow(_placementTarget);
            _window.Owner.LocationChanged += (sender, e) => OnSizeLocationChanged();
            OnSizeLocationChanged();
            OnVisibleChanged();
        }

        private void OnVisibleChanged()
        {
            if (_closed || _window.Owner == null)
            {
                return;
            }
            if (_placementTarget.IsVisible)
            {
                OnSizeLocationChanged();
                _window.Show();
            }
            else
            {
                _window.Hide();
            }
        }

        private void OnSizeLocationChanged()
        {
            if (_closed || _window.Owner == null || !_window.Owner.IsVisible)
            {
                return;
            }
            _window.Width = _placementTarget.ActualWidth;
            _window.Height = _placementTarget.ActualHeight;
            // PointToScreen gives device pixels; the window's position counts in device-independent units.
            Point point = PresentationSource.FromVisual(_window.Owner).CompositionTarget.TransformFromDevice.Transform(
                _window.Owner.PointToScreen(_placementTarget.TranslatePoint(new Point(0, 0), _window.Owner)));
            _window.Left = point.X;
            _window.Top = point.Y;
        }
    }
}
