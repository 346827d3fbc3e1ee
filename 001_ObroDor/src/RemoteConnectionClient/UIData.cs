/*
 * Holds bindable state for the remote-request window: the reminder text and the visibility of the
 * wait animation and the remote button, each written through BindableBase.SetProperty.
 */
using System.Windows;
using Common;

namespace RemoteConnectionClient
{
    public class UIData : BindableBase
    {
        /// <summary>
        /// 提醒文字
        /// </summary>
        string remindString = string.Empty;
        public string RemindString
        {
            get
            {
                return remindString;
            }
            set
            {
                SetProperty<string>(ref remindString, value);
            }
        }

        /// <summary>
        /// gif可显性
        /// </summary>
        Visibility gifvisibility = Visibility.Hidden;
        public Visibility GifVisibility
        {
            get
            {
                return gifvisibility;
            }
            set
            {
                SetProperty<Visibility>(ref gifvisibility, value);
            }
        }

        /// <summary>
        /// 远程更新按钮可见性属性
        /// </summary>
        Visibility remotebtnvisibility;
        public Visibility RemoteBtnVisibility
        {
            get
            {
                return remotebtnvisibility;
            }
            set
            {
                SetProperty<Visibility>(ref remotebtnvisibility, value);
            }
        }
    }
}
