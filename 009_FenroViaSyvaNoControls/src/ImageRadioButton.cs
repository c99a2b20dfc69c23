/*
 * A RadioButton with four added dependency properties (an image, two background brushes and a
 * text) for markup to set, bind and style; grouping and the checked state come unchanged from
 * RadioButton, and the added values are only stored here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    public class ImageRadioButton : RadioButton
    {
        /// <summary>
        /// Image has no default value, so it stays null until set, while Text starts as an empty
        /// string rather than null.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
            DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageRadioButton));
        public static readonly DependencyProperty IcoBackgroundProperty =
            DependencyProperty.Register("IcoBackground", typeof(Brush), typeof(ImageRadioButton), new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(ImageRadioButton), new PropertyMetadata(""));
        public static readonly DependencyProperty TipTopBackGroundProperty =
            DependencyProperty.Register("TipTopBackGround", typeof(Brush), typeof(ImageRadioButton), new PropertyMetadata(Brushes.White));

        /// <summary>
        /// Keep these getters and setters to a single GetValue or SetValue call, since bindings and
        /// styles bypass them.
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
    }
}
