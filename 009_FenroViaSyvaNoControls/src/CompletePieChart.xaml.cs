/*
 * Draws a ring chart of three shares (uncompleted, partly completed and completed) as PiePiece
 * wedges on the XAML canvas, and lets the user pick one of them. Setting any of the three
 * percentage properties runs a shared static callback. That callback clears the canvas and
 * rebuilds every wedge from the current values, so wedges are never updated in place. Each wedge
 * gets hover handlers that add or remove a shadow, and a click handler that ties it to its label
 * in the stack panel. A click pushes that wedge out and enlarges its label while putting every
 * other wedge and label back. PieUtils turns an angle and radius into a point with zero degrees at
 * the top.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Media.Effects;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// CompletePieChart.xaml 的交互逻辑
    /// </summary>
    public partial class CompletePieChart 
    {
        /// <summary>
        /// 完成部分所占百分比
        /// </summary>
        public double CompletedPercent
        {
            get { return (double)GetValue(CompletedPercentProperty); }
            set { SetValue(CompletedPercentProperty, value); }
        }
        /// <summary>
        /// Changing this value rebuilds the whole chart through NotifyUpdateSharp; at 0 or below
        /// the completed wedge is left out.
        /// </summary>
        public static readonly DependencyProperty CompletedPercentProperty =
            DependencyProperty.Register("CompletedPercent", typeof(double), typeof(CompletePieChart), new FrameworkPropertyMetadata(0.0, NotifyUpdateSharp));

        /// <summary>
        /// 部分完成
        /// </summary>
        public double PartCompletedPercent
        {
            get { return (double)GetValue(PartCompletedPercentProperty); }
            set { SetValue(PartCompletedPercentProperty, value); }
        }
        public static readonly DependencyProperty PartCompletedPercentProperty =
            DependencyProperty.Register("PartCompletedPercent", typeof(double), typeof(CompletePieChart), new FrameworkPropertyMetadata(0.0, NotifyUpdateSharp));

        /// <summary>
        /// 未完成所占百分比
        /// </summary>
        public double UnCompleteParcent
        {
            get { return (double)GetValue(UnCompleteParcentProperty); }
            set { SetValue(UnCompleteParcentProperty, value); }
        }
        /// <summary>
        /// The default of 100 stands for a full uncompleted ring, but WPF runs the change callback
        /// only when a value is set, so nothing is drawn until one of the three properties changes.
        /// </summary>
        public static readonly DependencyProperty UnCompleteParcentProperty =
            DependencyProperty.Register("UnCompleteParcent", typeof(double), typeof(CompletePieChart), new FrameworkPropertyMetadata(100.0, NotifyUpdateSharp));

        /// <summary>
        /// 未完成圆环大小百分比
        /// </summary>
        double unCompleteRingSize = 0.1;

        /// <summary>
        /// 部分完成圆环大小百分比
        /// </summary>
        double partCompleteRingSize = 0.15;

        /// <summary>
        /// 完成圆环大小百分比
        /// </summary>
        double completedRingSize = 0.2;

        public CompletePieChart()
        {
            InitializeComponent();

            this.Loaded += CompletePieChart_Loaded;
        }

        void CompletePieChart_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// 通知绘制图形
        /// </summary>
        private static void NotifyUpdateSharp(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so the chart to redraw is taken from the sender.
            var p = sender as CompletePieChart;
            if (p != null)
            {
                p.UpdateSharp();
            }
        }

        /// <summary>
        /// 绘制饼状图
        /// </summary>
        private void UpdateSharp()
        {
            // The centre comes from Width, not the rendered size, so the chart is laid out in a
            // Width by Width square. Example: Width 200 gives centre (100,100), inner radius 100 *
            // 0.8 = 80, and outer radii 90, 95 and 100 for the uncompleted, partly completed and
            // completed wedges.
            double centreXY = (this.Width / 2);
            // All wedges share the inner edge left by the thickest ring, so the three ring sizes
            // differ only in how far each wedge reaches outward.
            double innerRadius = 1 - completedRingSize;
            double newInnerRadius = centreXY * innerRadius;
            //初始角度（从 0度计算起）
            double rotAngle = 0;

            // The old wedges go with their handlers, and any push-out on them is lost; the labels
            // keep their current scale and weight.
            canvas.Children.Clear();

            //未完成照明环
            PiePiece unCompleteRing = new PiePiece()
            {
                CentreX = centreXY,
                CentreY = centreXY,
                InnerRadius = newInnerRadius,
                Radius = centreXY * (innerRadius + unCompleteRingSize),
                RotationAngle = rotAngle,
                StrokeThickness = 0.0,
                WedgeAngle = UnCompleteParcent / 100 * 360,
                Fill = (SolidColorBrush)System.Windows.Application.Current.Resources["unCompletBrush"],
            };
            unCompleteRing.MouseEnter += Ring_MouseEnter;
            unCompleteRing.MouseLeave += Ring_MouseLeave;
            unCompleteRing.MouseLeftButtonDown += UnCompleteRing_MouseLeftButtonDown;
            // Angles add up so each wedge starts where the previous one ends. For example, 50, 20
            // and 30 percent give wedges of 180°, 72° and 108° starting at 0°, 180° and 252°.
            rotAngle += unCompleteRing.WedgeAngle;
            canvas.Children.Add(unCompleteRing);

            //部分完成照明环
            PiePiece partCompleteRing;
            // Unlike the uncompleted wedge, which is added whatever its value, this wedge and the
            // completed one are skipped at zero or below.
            if (PartCompletedPercent > 0)
            {
                // Its start is the uncompleted wedge's angle, which equals rotAngle at this point.
                partCompleteRing = new PiePiece()
                {
                    CentreX = centreXY,
                    CentreY = centreXY,
                    InnerRadius = newInnerRadius,
                    Radius = centreXY * (innerRadius + partCompleteRingSize),
                    RotationAngle = unCompleteRing.WedgeAngle,
                    StrokeThickness = 0.0,
                    WedgeAngle = PartCompletedPercent / 100 * 360,
                    Fill = (SolidColorBrush)System.Windows.Application.Current.Resources["partCompletedBrush"],
                };
                partCompleteRing.MouseEnter += Ring_MouseEnter;
                partCompleteRing.MouseLeave += Ring_MouseLeave;
                partCompleteRing.MouseLeftButtonDown += PartCompleteRing_MouseLeftButtonDown;
                rotAngle += partCompleteRing.WedgeAngle;
                canvas.Children.Add(partCompleteRing);
            }

            //完成环
            PiePiece completeRing;
            // The completed wedge starts after both earlier wedges, or directly after the
            // uncompleted one when the partly completed wedge was skipped.
            if (CompletedPercent > 0)
            {
                completeRing = new PiePiece()
                {
                    CentreX = centreXY,
                    CentreY = centreXY,
                    InnerRadius = newInnerRadius,
                    Radius = centreXY * (innerRadius + completedRingSize),
                    RotationAngle = rotAngle,
                    StrokeThickness = 0.0,
                    WedgeAngle = CompletedPercent / 100 * 360,
                    Fill = (SolidColorBrush)System.Windows.Application.Current.Resources["completedBrush"],
                };
                completeRing.MouseEnter += Ring_MouseEnter;
                completeRing.MouseLeave += Ring_MouseLeave;
                completeRing.MouseLeftButtonDown += CompletedRing_MouseLeftButtonDown;
                canvas.Children.Add(completeRing);
            }

        }

        /// <summary>
        /// The three click handlers differ only in which XAML label is paired with the clicked
        /// wedge.
        /// </summary>
        private void UnCompleteRing_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ring_MouseLeftButtonDown(sender, e, tbkUnComplete);
        }

        private void PartCompleteRing_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ring_MouseLeftButtonDown(sender, e, tbkPartCompleted);
        }

        private void CompletedRing_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Ring_MouseLeftButtonDown(sender, e, tbkCompleted);
        }

        /// <summary>
        /// This works as a toggle. PushOut is read with any running animation applied, so a wedge
        /// still moving out counts as out, and clicking it sends it back. Clicking any other wedge
        /// first pulls every wedge in and resets every label over 50 ms. It then pushes the clicked
        /// wedge out by 10 and sets its label to scale 1.1 and bold over 200 ms.
        /// </summary>
        private void Ring_MouseLeftButtonDown(object sender, MouseButtonEventArgs e, TextBlock tbk)
        {
            var piePiece = sender as PiePiece;
            if (piePiece != null)
            {
                //已弹出的恢复
                if (piePiece.PushOut > 0)
                {
                    SetRingPushOutAnimation(piePiece, 0.0);
                    SetTextScaleAnimation(tbk, 1.0);
                    tbk.FontWeight = FontWeights.Normal;
                }
                else
                {
                    //其他的恢复
                    foreach (var c in canvas.Children)
                    {
                        var p = c as PiePiece;
                        if (p != null)
                        {
                            SetRingPushOutAnimation(p, 0.0, 50);
                        }
                    }
                    // Every TextBlock in the stack panel is reset, not only the three labels tied
                    // to wedges.
                    foreach (var c in stpComplete.Children)
                    {
                        var tb = c as TextBlock;
                        if (tb != null)
                        {
                            SetTextScaleAnimation(tb, 1.0, 50);
                            tb.FontWeight = FontWeights.Normal;
                        }
                    }


                    //弹出被点击的piePiece
                    SetRingPushOutAnimation(piePiece, 10.0);
                    SetTextScaleAnimation(tbk, 1.1);
                    tbk.FontWeight = FontWeights.Bold;
                }
            }
        }

        /// <summary>
        /// 当鼠标游离层环
        /// </summary>
        private void Ring_MouseLeave(object sender, MouseEventArgs e)
        {
            var piePiece = sender as PiePiece;
            if (piePiece != null)
            {
                // Clearing the effect removes the hover shadow set in Ring_MouseEnter.
                piePiece.Effect = null;
            }
        }

        /// <summary>
        /// 当鼠标停留层环
        /// </summary>
        private void Ring_MouseEnter(object sender, MouseEventArgs e)
        {
            var piePiece = sender as PiePiece;

            if (piePiece != null)
            {
                // Each hover creates a new shadow with zero depth, which gives a soft glow on all
                // sides of the wedge instead of an offset shadow.
                piePiece.Effect = new DropShadowEffect()
                {
                    BlurRadius = 5,
                    ShadowDepth = 0d,
                    Direction = 0,
                    Opacity = .5
                };
            }

        }

        /// <summary>
        /// 设置层环间隔动画
        /// </summary>
        /// <param name="ring"></param>
        /// <param name="pushValue"></param>
        /// <param name="timeMs"></param>
        private void SetRingPushOutAnimation(PiePiece ring, double pushValue, int timeMs = 200)
        {
            // A NaN target is ignored and leaves any running animation as it is. BeginAnimation
            // replaces whatever is running on PushOut, and because only To is set the new
            // animation starts from the current animated value, so a quick second click reverses
            // smoothly.
            if (!double.IsNaN(pushValue))
            {
                var pushOutAnimation = new DoubleAnimation();
                pushOutAnimation.To = pushValue;
                pushOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(timeMs));
                ring.BeginAnimation(PiePiece.PushOutProperty, pushOutAnimation);
            }
        }

        /// <summary>
        /// 设置文本缩放动画
        /// </summary>
        /// <param name="tbk"></param>
        /// <param name="scale"></param>
        private void SetTextScaleAnimation(TextBlock tbk, double scale, int timeMs = 200)
        {
            if (!double.IsNaN(scale))
            {
                var pushOutAnimation = new DoubleAnimation();
                pushOutAnimation.To = scale;
                pushOutAnimation.Duration = new Duration(TimeSpan.FromMilliseconds(timeMs));
                // A centred origin makes the label grow and shrink about its middle.
                tbk.RenderTransformOrigin = new Point(0.5, 0.5);
                // The label's scale transform is kept, so each animation runs from the current
                // scale; a fresh one starts at 1.
                ScaleTransform scaleTransform = tbk.RenderTransform as ScaleTransform ?? new ScaleTransform();
                tbk.RenderTransform = scaleTransform;
                // One animation object drives both axes, so the label scales evenly.
                scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, pushOutAnimation);
                scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, pushOutAnimation);
            }
        }
    }

    public static class PieUtils
    {
        /// <summary>
        /// Subtracting 90 puts 0° at the top, and because WPF's y axis points down, angles grow
        /// clockwise. Example: radius 10 at angle 0 gives about (0,-10), and at angle 90 gives
        /// (10,0), both relative to the centre.
        /// </summary>
        public static Point ComputeCartesianCoordinate(double angle, double radius)
        {
            // convert to radians
            double angleRad = (Math.PI / 180.0) * (angle - 90);

            double x = radius * Math.Cos(angleRad);
            double y = radius * Math.Sin(angleRad);

            return new Point(x, y);
        }
    }
}
