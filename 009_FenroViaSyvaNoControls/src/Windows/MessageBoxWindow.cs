/*
 * Shows a message window: a static ShowBox builds the window, SetMsgBox sets the owner, the
 * visible button group and the text, and the base ShowDialog then blocks until a button sets
 * DialogResult or the window is closed. The window is its own DataContext, so its markup can bind
 * to IsOK, IsOkorCancel and MessageText. Window_DragMove lets the user drag the window with the
 * left mouse button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FenroVia.SyvaNo.Controls.Windows
{
    /// <summary>
    /// MessageBoxWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MessageBoxWindow : Window
    {
        #region 属性
        /// <summary>
        /// Both button groups default to Hidden, which keeps their layout space; SetMsgBox makes at
        /// most one of them Visible.
        /// </summary>
        public static readonly DependencyProperty IsOkorCancelProperty =
            DependencyProperty.Register("IsOkorCancel", typeof(Visibility), typeof(MessageBoxWindow)
            , new PropertyMetadata(Visibility.Hidden));
        public static readonly DependencyProperty IsOKProperty =
          DependencyProperty.Register("IsOK", typeof(Visibility), typeof(MessageBoxWindow)
          , new PropertyMetadata(Visibility.Hidden));
        public static readonly DependencyProperty MessageTextProperty =
        DependencyProperty.Register("MessageText", typeof(string), typeof(MessageBoxWindow)
        , new PropertyMetadata(""));
        public Visibility IsOkorCancel
        {
            get { return (Visibility)GetValue(IsOkorCancelProperty); }
            set { SetValue(IsOkorCancelProperty, value); }
        }
        public Visibility IsOK
        {
            get { return (Visibility)GetValue(IsOKProperty); }
            set { SetValue(IsOKProperty, value); }
        }
        public String MessageText
        {
            get { return (String)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }
        #endregion
        /// <summary>
        /// The constructor is private, so outside code gets a window only through ShowBox.
        /// </summary>
        private MessageBoxWindow()
        {
            InitializeComponent();
            DataContext = this;
        }

        #region 静态方法
        /// <summary>
        /// messageType: 0 shows OK, 1 shows OK and Cancel, 2 shows OK and hides the close button.
        /// Returns true for OK, false for Cancel or close.
        /// </summary>
        public static bool? ShowBox(String text, int messageType = 0, Window ownerWindow = null)//0 OK，1 OK或取消，2 OK且无关闭按钮
        {
            MessageBoxWindow win = new MessageBoxWindow();
            return win.ShowDialog(text, messageType, ownerWindow);
        }

        /// <summary>
        /// MessageBoxButton.OK shows OK only; any other button set (OKCancel, YesNo) shows the
        /// two-button box (messageType 1). Returns true for OK, false for Cancel or close.
        /// </summary>
        public static bool? ShowBox(String text, MessageBoxButton messageType, Window ownerWindow = null)
        {
            return ShowBox(text, messageType == MessageBoxButton.OK ? 0 : 1, ownerWindow);
        }

        /// <summary>
        /// MsgBoxType.YesNo shows the two-button box. Returns true for yes, false for no or close.
        /// </summary>
        public static bool? ShowBox(String text, MsgBoxType messageType, Window ownerWindow = null)
        {
            // The enum's numeric value is used directly as the 0, 1 or 2 code, so its members must
            // line up with the switch in SetMsgBox.
            return ShowBox(text, (int)messageType, ownerWindow);
        }

        #endregion

        #region 非静态方法
        void SetMsgBox(String text, int buttonType = 0, Window ownerWidnow = null)
        {
            // These are set before showing, since the startup location applies only at first show;
            // with no owner the default location stays.
            if (ownerWidnow != null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterOwner;
                Owner = ownerWidnow;
            }
            // A code other than 0, 1 or 2 matches no case, so neither button group becomes visible
            // and only the text is shown.
            switch (buttonType)
            {
                case 0:
                    IsOK = Visibility.Visible;
                    break;
                case 1:
                    IsOkorCancel = Visibility.Visible;
                    break;
                case 2:
                    IsOK = Visibility.Visible;
                    btnClose.Visibility = Visibility.Collapsed;
                    break;

            }
            MessageText = text;
        }
        public void Show(String text,int buttonType=0, Window ownerWidnow = null)
        {
            SetMsgBox(text, buttonType, ownerWidnow);
            base.Show();
        }

        new public bool? ShowDialog(String text, int buttonType = 0, Window ownerWidnow = null)
        {
            SetMsgBox(text, buttonType, ownerWidnow);

            // Returns the DialogResult a button set; closing the window any other way gives false.
            return base.ShowDialog();
        }

        #endregion

        #region 事假方法



        public void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, so other buttons are ignored.
            if (e.ChangedButton != MouseButton.Left)
                return;
            Window win = sender as Window;
            if (win != null)
                win.DragMove();
            else
            {
                // When the handler is attached to a child element, the sender is that element, so
                // the containing window is looked up.
                win = System.Windows.Window.GetWindow(sender as DependencyObject);
                if (win != null)
                    win.DragMove();
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, so ShowDialog returns false here
            // and true in the handler below.
            this.DialogResult = false;
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        #endregion


    }
}
