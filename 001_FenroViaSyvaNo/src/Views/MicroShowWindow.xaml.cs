/*
 * Shows a list of WkxItemClass records in a window owned by the main window and turns horizontal
 * mouse drags over the list into slider steps. Mouse-down records the pointer's x position;
 * mouse-up measures the drag and calls GoBefore for a rightward drag or GoNext for a leftward one
 * of more than 10 pixels. The slider is found once by a depth-first search of the list's visual
 * tree for a Slider named "slider1" and is then cached.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// MicroShowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MicroShowWindow : Window
    {
       
        /// <summary>
        /// Bound as DataContext; MicroList is filled from the constructor's list.
        /// </summary>
        MicroShowWindowViewModel viewModel = new MicroShowWindowViewModel();

        /// <summary>
        /// 用于判断拖动事件
        /// </summary>
        private bool IsMouseClick = false;

        /// <summary>
        /// 用于处理前进后退按钮
        /// </summary>
        private SyvaNo.Controls.Slider slider = null;


        /// <summary>
        /// The list must not be null; its items are appended to MicroList in order.
        /// </summary>
        public MicroShowWindow(List<WkxItemClass> list)
        {
            this.InitializeComponent();
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;
 
            // 加载微课记录
            list.ForEach(c => {
                viewModel.MicroList.Add(c);
            });

            this.DataContext = viewModel;
        }

        /// <summary>
        /// 滚动效果
        /// </summary>
        private double x;
        /// <summary>
        /// Both points are measured against Application.Current.MainWindow, so only their
        /// difference matters.
        /// </summary>
        private void listBox_MouseDown(object sender, MouseButtonEventArgs e)
        {
            IsMouseClick = true;

            System.Windows.Point pt = e.GetPosition(Application.Current.MainWindow);
            x = pt.X;
        }

        private void listBox_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (IsMouseClick)
            {
                if (slider == null)
                {
                    // The lookup runs on the first drag and the result is kept for later drags.
                    slider = (SyvaNo.Controls.Slider)FindChildByName(listBox, "slider1");
                }

                System.Windows.Point pt = e.GetPosition(Application.Current.MainWindow);
                // Example: a press at x=200 and release at x=215 gives 15, above 10, so the slider
                // goes back; a release at x=195 gives -5, within the dead zone, so nothing moves.
                double tempX = pt.X - x;
                if (tempX > 10)
                {
                    slider.GoBefore();
                }
                else if (tempX < -10)
                {
                    slider.GoNext();
                }
            }

            // Reset on every release so a release without a press on the list does nothing.
            IsMouseClick = false;
        }

        /// <summary>
        /// Depth-first search that returns the first Slider with the given name, or null if none is
        /// found. A Slider with another name is not searched further, and the cast to Slider means
        /// this only finds Slider controls.
        /// </summary>
        public object FindChildByName(DependencyObject p, string s)
        {
            SyvaNo.Controls.Slider child = null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(p); i++)
            {
                DependencyObject v = VisualTreeHelper.GetChild(p, i);
                if (v is SyvaNo.Controls.Slider)
                {
                    FrameworkElement e2 = v as FrameworkElement;
                    if (e2 != null && e2.Name == s)
                    {
                        child = (SyvaNo.Controls.Slider)v;
                        break;
                    }
                }
                else
                {
                    child = (SyvaNo.Controls.Slider)FindChildByName(v, s);
                    if (child != null)
                    {
                        break;
                    }
                }
            }

            return child;
        }
    }
}
