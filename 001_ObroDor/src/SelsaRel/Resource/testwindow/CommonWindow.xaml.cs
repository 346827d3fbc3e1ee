/*
 * A window shows a page in its frame and raises one event before and one after the base handling
 * of each window state change. A mouse handler lets the window be dragged.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SelsaRel.Resource.testwindow
{
    public class UpdateSizeStatuArgs : EventArgs
    {
        
    }

    public partial class CommonWindow : Window
    {
        public event EventHandler<UpdateSizeStatuArgs> PreWindowStateChanged;

        //窗口大小状态改变的时候的事件
        public event EventHandler<UpdateSizeStatuArgs> AfterWindowStateChanged;

        public CommonWindow()
        {
            InitializeComponent();
        }


        public CommonWindow(Page MainPage)
        {
            InitializeComponent();

            // The page's Tag refers back to this window, so the page can reach its host.
            MainPage.Tag = this;

            MainFrame.Navigate(MainPage);
        }

        /// <summary>
        /// 窗口状态改变事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnStateChanged(EventArgs e)
        {
            UpdateSizeStatuArgs args = new UpdateSizeStatuArgs();

            //在此次之前执行的命令
            if (this.PreWindowStateChanged != null)
                this.PreWindowStateChanged(this, args);

            // Pre handlers run before the base raises StateChanged and after handlers run after
            // it; both get the same args object.
            base.OnStateChanged(e);

            if (this.AfterWindowStateChanged != null)
                this.AfterWindowStateChanged(this, args);

        }


        public void MouseLeftButtonDownMoveDrag(object sender, RoutedEventArgs e)
        {
            //实现拖动窗口
            this.DragMove();
            // Marked handled so that the button press goes no further once the drag has ended.
            e.Handled = true;            //设置为已处理     
        }




    }
}
