/*
 * Turns PieChartModel items into ring-chart geometry: after sorting by thickness, each item gets a
 * ring length, a dash pattern covering its share of the total value, and a start angle. Items are
 * copied from ItemsSource only when SourceChange flips, so callers toggle it after setting
 * ItemsSource; a resize recomputes only the data already held.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    public class PieChartListBox : ListBox
    {

        /// <summary>
        /// The callback runs only when the value really changes, so setting true twice refreshes
        /// once.
        /// </summary>
        public static readonly DependencyProperty SourceProperty =
            DependencyProperty.Register("SourceChange", typeof(bool), typeof(PieChartListBox), new PropertyMetadata(false, new PropertyChangedCallback(OnItemsSourcesChanged)));


        public ObservableCollection<PieChartModel> PieChartData
        {
            get { return pieChartData; }
            set { pieChartData = value; }
        }
        /// <summary>
        /// Sorting replaces this object with a new collection of the same items, so a holder of the
        /// old instance keeps the old order.
        /// </summary>
        private ObservableCollection<PieChartModel> pieChartData = new ObservableCollection<PieChartModel>();
        public bool SourceChange
        {
            get
            {
                return (bool)GetValue(SourceProperty);
            }
            set
            {
                SetValue(SourceProperty, value);
            }
        }
        public PieChartListBox()
        {
            SizeChanged += new SizeChangedEventHandler(PieChartListBox_SizeChanged);
        }
        static PieChartListBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(PieChartListBox), new FrameworkPropertyMetadata(typeof(PieChartListBox)));
        }
        private static void OnItemsSourcesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PieChartListBox picklistBox = d as PieChartListBox;
            if (picklistBox != null)
            {
                // ItemsSource items must all be PieChartModel, or the cast in the foreach throws.
                // The data is rebuilt from ItemsSource, so a second toggle adds no item twice, and
                // no ItemsSource yet gives no items.
                picklistBox.PieChartData.Clear();
                foreach (PieChartModel item in picklistBox.ItemsSource ?? new PieChartModel[0])
                {
                    picklistBox.PieChartData.Add(item);
                }
                picklistBox.PieChartDataDealWith();
            }
        }
        private void PieChartListBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            PieChartDataDealWith();
        }
        private void PieChartDataDealWith()//数据进行排序
        {
            if (pieChartData != null && pieChartData.Count != 0)
            {
                var orderItem = pieChartData.OrderBy(item => item.Thickness);
                pieChartData = new ObservableCollection<PieChartModel>(orderItem);

                // This is the smaller side less 12; before the first layout it is -12, and the
                // SizeChanged pass recomputes it later.
                double maxLength = GetWidthOrHeight() - 12d;
                double angle = -90;
                //计算总和
                double sum = pieChartData.Aggregate(0.0, (current, item) => current + item.Value);
                for (int i = 0; i < pieChartData.Count; i++)
                {
                    // The last item is the thickest, and thinner rings shrink by twice the
                    // thickness gap: with maxLength 200, thicknesses 10 and 20 give lengths 180
                    // and 200.
                    pieChartData[i].Length = maxLength - 2 * (pieChartData[pieChartData.Count - 1].Thickness - pieChartData[i].Thickness);
                    // The dash is the item's share of the circumference through the stroke's
                    // center, in stroke-thickness units, with a 1000 gap hiding the rest; Length
                    // 180, Thickness 10 and share 1/4 give 170·0.25/10·π ≈ 13.35.
                    DoubleCollection temp3 = new DoubleCollection { (pieChartData[i].Length - pieChartData[i].Thickness) * (pieChartData[i].Value / sum) / (pieChartData[i].Thickness) * Math.PI, 1000 };
                    pieChartData[i].StrokeDashArray = temp3;
                    pieChartData[i].Angle = angle;
                    // The next slice starts where this slice's dash ends.
                    angle += pieChartData[i].Value / sum * 360;
                }
            }
        }

        private double GetWidthOrHeight() => this.ActualHeight > this.ActualWidth ? this.ActualWidth : this.ActualHeight;
    }
}
