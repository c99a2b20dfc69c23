using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// One slice of a ring chart: an annular wedge around (CentreX, CentreY) between InnerRadius
    /// and Radius, starting at RotationAngle degrees (0 is 12 o'clock, clockwise) and sweeping
    /// WedgeAngle degrees. PushOut moves the whole slice outward along its middle; it is a
    /// dependency property so CompletePieChart can animate it.
    /// </summary>
    public class PiePiece : Shape
    {
        /// <summary>
        /// Every geometry property re-measures and re-renders the shape when it changes, so an
        /// animated PushOut redraws on each frame.
        /// </summary>
        public static readonly DependencyProperty RadiusProperty =
            DependencyProperty.Register("Radius", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty InnerRadiusProperty =
            DependencyProperty.Register("InnerRadius", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty PushOutProperty =
            DependencyProperty.Register("PushOut", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty WedgeAngleProperty =
            DependencyProperty.Register("WedgeAngle", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty RotationAngleProperty =
            DependencyProperty.Register("RotationAngle", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty CentreXProperty =
            DependencyProperty.Register("CentreX", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty CentreYProperty =
            DependencyProperty.Register("CentreY", typeof(double), typeof(PiePiece),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// Outer radius of the slice.
        /// </summary>
        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        /// <summary>
        /// Inner radius of the slice (the hole of the ring).
        /// </summary>
        public double InnerRadius
        {
            get { return (double)GetValue(InnerRadiusProperty); }
            set { SetValue(InnerRadiusProperty, value); }
        }

        /// <summary>
        /// Distance the slice is moved out from the centre along its middle angle.
        /// </summary>
        public double PushOut
        {
            get { return (double)GetValue(PushOutProperty); }
            set { SetValue(PushOutProperty, value); }
        }

        /// <summary>
        /// Sweep of the slice in degrees.
        /// </summary>
        public double WedgeAngle
        {
            get { return (double)GetValue(WedgeAngleProperty); }
            set { SetValue(WedgeAngleProperty, value); }
        }

        /// <summary>
        /// Start angle of the slice in degrees, 0 at 12 o'clock, clockwise.
        /// </summary>
        public double RotationAngle
        {
            get { return (double)GetValue(RotationAngleProperty); }
            set { SetValue(RotationAngleProperty, value); }
        }

        /// <summary>
        /// X of the ring's centre in the parent's coordinates.
        /// </summary>
        public double CentreX
        {
            get { return (double)GetValue(CentreXProperty); }
            set { SetValue(CentreXProperty, value); }
        }

        /// <summary>
        /// Y of the ring's centre in the parent's coordinates.
        /// </summary>
        public double CentreY
        {
            get { return (double)GetValue(CentreYProperty); }
            set { SetValue(CentreYProperty, value); }
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                StreamGeometry geometry = new StreamGeometry();
                geometry.FillRule = FillRule.EvenOdd;
                using (StreamGeometryContext context = geometry.Open())
                {
                    DrawGeometry(context);
                }
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Outline: inner start, out to the outer arc, along it, back in, and back along the inner
        /// arc. Each arc is drawn in two halves, so a full 360 degree slice (start equal to end)
        /// still draws the whole ring.
        /// </summary>
        private void DrawGeometry(StreamGeometryContext context)
        {
            double midAngle = RotationAngle + WedgeAngle / 2;
            Point centre = new Point(CentreX, CentreY);
            Point offset = PieUtils.ComputeCartesianCoordinate(midAngle, PushOut);
            centre.Offset(offset.X, offset.Y);

            double endAngle = RotationAngle + WedgeAngle;
            bool isLargeArc = WedgeAngle / 2 > 180.0;

            Point innerArcStart = OnCentre(centre, RotationAngle, InnerRadius);
            Point innerArcMid = OnCentre(centre, midAngle, InnerRadius);
            Point innerArcEnd = OnCentre(centre, endAngle, InnerRadius);
            Point outerArcStart = OnCentre(centre, RotationAngle, Radius);
            Point outerArcMid = OnCentre(centre, midAngle, Radius);
            Point outerArcEnd = OnCentre(centre, endAngle, Radius);
            Size outerArcSize = new Size(Radius, Radius);
            Size innerArcSize = new Size(InnerRadius, InnerRadius);

            context.BeginFigure(innerArcStart, true, true);
            context.LineTo(outerArcStart, true, true);
            context.ArcTo(outerArcMid, outerArcSize, 0, isLargeArc, SweepDirection.Clockwise, true, true);
            context.ArcTo(outerArcEnd, outerArcSize, 0, isLargeArc, SweepDirection.Clockwise, true, true);
            context.LineTo(innerArcEnd, true, true);
            context.ArcTo(innerArcMid, innerArcSize, 0, isLargeArc, SweepDirection.Counterclockwise, true, true);
            context.ArcTo(innerArcStart, innerArcSize, 0, isLargeArc, SweepDirection.Counterclockwise, true, true);
        }

        /// <summary>
        /// Point at the given angle and radius around centre.
        /// </summary>
        private static Point OnCentre(Point centre, double angle, double radius)
        {
            Point point = PieUtils.ComputeCartesianCoordinate(angle, radius);
            point.Offset(centre.X, centre.Y);
            return point;
        }
    }
}
