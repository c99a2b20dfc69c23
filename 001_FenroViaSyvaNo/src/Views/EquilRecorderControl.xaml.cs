/*
 * User control that builds its view model only after it is loaded into a window, passing that
 * window, the main canvas and the view box's current size, then uses the view model as
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.ViewModels;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// EquilRecorderControl.xaml 的交互逻辑
    /// </summary>
    public partial class EquilRecorderControl : UserControl
    {
        /// <summary>
        /// Stays null until Loaded finds a host window, which is why the unload and visibility
        /// handlers check it.
        /// </summary>
        EquilRecorderControlViewModel viewModel;
        public EquilRecorderControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(EquilRecorderControl_Loaded);
            this.Unloaded += new RoutedEventHandler(EquilRecorderControl_Unloaded);
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(EquilRecorderControl_IsVisibleChanged);
        }

        void EquilRecorderControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (viewModel != null)
            {
            }
        }

        void EquilRecorderControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (viewModel != null)
            {
            }
        }

        void EquilRecorderControl_Loaded(object sender, RoutedEventArgs e)
        {
            // If the control is not inside a window, no view model is made and DataContext stays
            // unchanged.
            Window win = Window.GetWindow(sender as DependencyObject);
            if (win != null)
            {
                // ActualWidth and ActualHeight are read here because they stay zero until layout
                // has run; each Loaded event creates a new view model.
                viewModel = new EquilRecorderControlViewModel(win, mainCanvas, viewBoxMain.ActualWidth, viewBoxMain.ActualHeight);
                this.DataContext = viewModel;
            }
        }
    }
}
