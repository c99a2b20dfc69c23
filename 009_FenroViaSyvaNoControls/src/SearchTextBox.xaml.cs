/*
 * Code-behind for a search box user control that holds two string dependency properties, Text and
 * StartText, which both default to an empty string. It also re-raises its button click as
 * SearchBtnClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// SearchTextBox.xaml 的交互逻辑
    /// </summary>
    public partial class SearchTextBox : UserControl
    {
        public SearchTextBox()
        {
            this.InitializeComponent();
        }

        public delegate void BtnClickHandle(object sender, EventArgs e);

        public event BtnClickHandle SearchBtnClick;

        /// <summary>
        /// The registered name "Text" must match the wrapper below, because XAML and bindings use
        /// the registered name.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
                     DependencyProperty.Register("Text", typeof(string), typeof(SearchTextBox), new PropertyMetadata(""));

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly DependencyProperty StartTextProperty =
             DependencyProperty.Register("StartText", typeof(string), typeof(SearchTextBox), new PropertyMetadata(""));

        public string StartText
        {
            get { return (string)GetValue(StartTextProperty); }
            set { SetValue(StartTextProperty, value); }
        }

        /// <summary>
        /// Raises SearchBtnClick with this control as sender, not the inner element, and passes the
        /// routed event args on unchanged.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // If nothing has subscribed, the click is dropped without error.
            if (SearchBtnClick != null)
            {
                SearchBtnClick(this, e);
            }
        }
    }

}
