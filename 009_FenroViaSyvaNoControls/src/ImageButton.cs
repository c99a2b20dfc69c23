/*
 * A Button with five added dependency properties (an image, two background brushes and two
 * strings) that markup can set, bind and style; this class only stores the values and reads none
 * of them itself.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    public class ImageButton : Button
    {
        /// <summary>
        /// No metadata is given, so Image defaults to null until it is set.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
          DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageButton));
        /// <summary>
        /// Brushes.Transparent is a frozen shared brush, so the default is one unmodifiable object
        /// for every instance; assign a new brush rather than changing this one.
        /// </summary>
        public static readonly DependencyProperty IcoBackgroundProperty =
            DependencyProperty.Register("IcoBackground", typeof(Brush), typeof(ImageButton), new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(ImageButton), new PropertyMetadata(""));
        public static readonly DependencyProperty TipTopBackGroundProperty =
            DependencyProperty.Register("TipTopBackGround", typeof(Brush), typeof(ImageButton), new PropertyMetadata(Brushes.White));
        public static readonly DependencyProperty CentContentProperty =
            DependencyProperty.Register("CentContent", typeof(String), typeof(ImageButton), new PropertyMetadata(""));

        /// <summary>
        /// XAML bindings and styles call GetValue and SetValue directly and skip these wrappers, so
        /// any logic added to a getter or setter would not run for them.
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return (ImageSource)GetValue(ImageProperty);
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public Brush IcoBackground
        {
            get { return (Brush)GetValue(IcoBackgroundProperty); }
            set { SetValue(IcoBackgroundProperty, value); }
        }
        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public Brush TipTopBackGround
        {
            get { return (Brush)GetValue(TipTopBackGroundProperty); }
            set { SetValue(TipTopBackGroundProperty, value); }
        }

        public String CentContent
        {
            get { return (String)GetValue(CentContentProperty); }
            set { SetValue(CentContentProperty, value); }
        }
    }
}
