/*
 * Keeps a borderless WinForms form, which holds a web browser and a right-docked vertical scroll
 * bar, laid over a WPF element so that it covers that element's on-screen rectangle. The
 * constructor builds the controls, stores the target and then attaches to the owner window. The
 * form is placed and shown once the owner is visible, with the owner's HWND as its owner. Owner
 * moves and target resizes re-run the placement. Unloading the target detaches every handler and
 * closes the form.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace ObroDor.SYSAZA.CustomControl
{
    public class WindowsRealForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// The WPF element whose screen rectangle the form covers; WindowFormfloatingStart reads
        /// it, so it must be set before that call.
        /// </summary>
        public FrameworkElement _placementTarget;
        /// <summary>
        /// Window holding the target, found by Window.GetWindow; its location, visibility and
        /// presentation source drive both placement and ownership.
        /// </summary>
        public Window _owner;

        private System.ComponentModel.IContainer components;
        public VScrollBar webVScrollBar;
        public WebBrowser webBrowser1;

        public WindowsRealForm(FrameworkElement placementTarget)
        {
            // Must run first, because it creates webBrowser1 and webVScrollBar, which the next
            // lines configure.
            this.InitializeComponent();
            //首先定义非边界，
            this.FormBorderStyle = FormBorderStyle.None;
            //不在任务栏中显示
            this.ShowInTaskbar = false;

            this.Dock = DockStyle.Fill;//全部填充
            this.webBrowser1.ScrollBarsEnabled = false;//关闭滚动条
            webBrowser1.Navigate("http://www.baidu.com");


            //获得载入的容器
            this._placementTarget = placementTarget;

            // Runs after _placementTarget is assigned, since it looks up the owner window from
            // that element.
            WindowFormfloatingStart();
            
        }

        private void WindowFormfloatingStart()
        {
            //获得所在目标的window窗口
            _owner = Window.GetWindow(_placementTarget);

            // Moving the owner does not change the target's size, so both events are needed to
            // keep the form aligned. Named handlers, so that the unload can remove them.
            _owner.LocationChanged += this.OnPlacementChanged;

            _placementTarget.SizeChanged += this.OnPlacementChanged;

            _placementTarget.Unloaded += this.OnUnloadParentControl;

            //3.展示出来，展示之前，将父窗体顶掉
            if (_owner.IsVisible)
            {
                // The owner has a presentation source only once shown, which the placement's
                // screen conversion needs.
                this.OnSizeLocationChanged();

                // Wrapping the owner's HWND in a NativeWindow lets the WinForms Show call take a
                // WPF window as owner, so the form stays above it.
                System.Windows.Forms.NativeWindow parentWindow = new System.Windows.Forms.NativeWindow();
                parentWindow.AssignHandle(((HwndSource)PresentationSource.FromVisual(_owner)).Handle);
                this.Show(parentWindow);
            }
            else
            {
                // Placed and shown the first time the owner becomes visible, and only then.
                _owner.IsVisibleChanged += this.OnOwnerVisibleChanged;

            }
        }

        #region 事件回调

        private void OnOwnerVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (_owner.IsVisible)
            {
                // Unsubscribed before showing, so later visibility changes of the owner don't show
                // the form a second time.
                _owner.IsVisibleChanged -= this.OnOwnerVisibleChanged;
                this.OnSizeLocationChanged();
                System.Windows.Forms.NativeWindow parentWindow = new System.Windows.Forms.NativeWindow();
                parentWindow.AssignHandle(((HwndSource)PresentationSource.FromVisual(_owner)).Handle);
                this.Show(parentWindow);
            }
        }

        private void OnPlacementChanged(object sender, System.EventArgs e)
        {
            this.OnSizeLocationChanged();
        }

        private void OnUnloadParentControl(object sender, RoutedEventArgs e)
        {
            // Detaching from the owner and the target lets them stop referring to this form once
            // it is closed.
            _owner.LocationChanged -= this.OnPlacementChanged;
            _owner.IsVisibleChanged -= this.OnOwnerVisibleChanged;
            _placementTarget.SizeChanged -= this.OnPlacementChanged;
            _placementTarget.Unloaded -= this.OnUnloadParentControl;
            this.Close();
        }

        private void GetFocusHook(object sender, RoutedEventArgs e)
        {
            //Focus it
            this.Focus();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// 更新尺寸
        /// </summary>
        private void OnSizeLocationChanged()
        {
            //1.设置一下大小: the form counts in pixels, the target in device-independent units.
            Matrix toDevice = PresentationSource.FromVisual(_owner).CompositionTarget.TransformToDevice;
            // Example: at 144 DPI M22 is 1.5, so a target 200 units tall gives a form 300 pixels
            // tall; the int cast drops any fraction.
            this.Height = (int)(_placementTarget.ActualHeight * toDevice.M22);
            this.Width = (int)(_placementTarget.ActualWidth * toDevice.M11);

            //2.下面就是把坐标x y 转化过来了

            //得到窗体的数据
            Point point01 = _placementTarget.TranslatePoint(new Point(0, 0), _owner);

            //获得client的坐标
            Point point02 = _owner.PointToScreen(point01);

            this.Left = (int)point02.X;
            this.Top = (int)point02.Y;
        }

        #endregion

        /// <summary>
        /// 清楚资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 界面设计
        /// <summary>
        /// Both controls are added while layout is suspended, and the browser fills whatever space
        /// the right-docked scroll bar leaves.
        /// </summary>
        private void InitializeComponent()
        {
            this.webBrowser1 = new WebBrowser();
            this.webVScrollBar = new VScrollBar();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = DockStyle.Fill;
            this.webBrowser1.Location = new System.Drawing.Point(0, 0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(541, 283);
            this.webBrowser1.TabIndex = 0;
            // 
            // webVScrollBar
            // 
            this.webVScrollBar.Dock = DockStyle.Right;
            this.webVScrollBar.Location = new System.Drawing.Point(520, 0);
            this.webVScrollBar.Name = "webVScrollBar";
            this.webVScrollBar.Size = new System.Drawing.Size(21, 283);
            this.webVScrollBar.TabIndex = 1;

            // 
            // WindowsRealForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(541, 283);
            this.Controls.Add(this.webVScrollBar);
            this.Controls.Add(this.webBrowser1);
            this.Name = "WindowsRealForm";
            this.Text = "WindowsForm";
            this.ResumeLayout(false);
        }
        #endregion
    }

}
