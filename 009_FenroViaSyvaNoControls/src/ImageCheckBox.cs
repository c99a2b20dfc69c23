/*
 * A CheckBox with four added dependency properties (an image, two background brushes and a text)
 * for markup to set, bind and style; the checked state and its events come unchanged from
 * CheckBox, and this class only stores the added values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    public class ImageCheckBox:CheckBox
    {
        /// <summary>
        /// This is registered without metadata, so Image is null until set; the other three default
        /// to a transparent brush, an empty string and a white brush.
        /// </summary>
        public static readonly DependencyProperty ImageProperty =
          DependencyProperty.Register("Image", typeof(ImageSource), typeof(ImageCheckBox));
        public static readonly DependencyProperty IcoBackgroundProperty =
            DependencyProperty.Register("IcoBackground", typeof(Brush), typeof(ImageCheckBox), new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(ImageCheckBox), new PropertyMetadata(""));
        public static readonly DependencyProperty TipTopBackGroundProperty =
            DependencyProperty.Register("TipTopBackGround", typeof(Brush), typeof(ImageCheckBox), new PropertyMetadata(Brushes.White));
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
        /// <summary>
        /// The wrappers hold no logic because bindings go straight through GetValue and SetValue.
        /// </summary>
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
