/*
 * Code-behind for the player view that switches the layout between full screen and normal when the
 * shared PlayerViewModel.Interaction raises its full-screen events. Entering hides the top border,
 * the main window's top panel and the menu button, maximizes the main window, saves and clears the
 * play grid's margin, and stretches the main border over three rows. Leaving undoes each of these
 * steps. Both handlers reach the main window through MainWindowViewModel.Interaction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SyvaNo.Views;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Controls;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// PlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerControl : UserControl
    {
        /// <summary>
        /// Margin saved when entering full screen and restored when leaving; if leaving comes
        /// first, it restores an all-zero Thickness.
        /// </summary>
        Thickness gridPlay_Margin;
        

        public PlayerControl()
        {
            InitializeComponent();
            PlayerViewModel.Interaction.OnIsFullChecked -= new EventHandler(Interaction_OnIsFullChecked);
            PlayerViewModel.Interaction.OnIsFullChecked += new EventHandler(Interaction_OnIsFullChecked);
            PlayerViewModel.Interaction.UnIsFullChecked -= new EventHandler(Interaction_UnIsFullChecked);
            PlayerViewModel.Interaction.UnIsFullChecked += new EventHandler(Interaction_UnIsFullChecked);
            DataContext = PlayerViewModel.Interaction;
            // Gives the shared view model a reference to this control's pnlIsLoad panel.
            PlayerViewModel.Interaction.PnlIsLoad = pnlIsLoad;
        }

        void Interaction_UnIsFullChecked(object sender, EventArgs e)
        {
            // Only leaving full screen sets ControlOpacity; entering does not change it.
            PlayerViewModel.Interaction.ControlOpacity = 100;
            borderTop.Visibility = Visibility.Visible;
            // The cast throws if the stored main window is not this app's MainWindow type.
            MainWindow Me = (MainWindow)MainWindowViewModel.Interaction.MainWindow;
            Me.pnlMainTop.Visibility = Visibility.Visible;
            Me.WindowState = System.Windows.WindowState.Normal;
            MainWindowViewModel.Interaction.GridMenuButton.Visibility = Visibility.Visible;
            gridPlay.Margin = gridPlay_Margin;
            borderMain.SetValue(Grid.RowProperty, 1);
            borderMain.SetValue(Grid.RowSpanProperty, 1);
        }

        void Interaction_OnIsFullChecked(object sender, EventArgs e)
        {
            borderTop.Visibility = Visibility.Collapsed;
            MainWindow Me = (MainWindow)MainWindowViewModel.Interaction.MainWindow;
            Me.pnlMainTop.Visibility = Visibility.Collapsed;
            Me.WindowState = System.Windows.WindowState.Maximized;
            MainWindowViewModel.Interaction.GridMenuButton.Visibility = Visibility.Collapsed;
            // The margin must be saved before it is cleared, or leaving full screen would restore
            // a zero margin.
            gridPlay_Margin = gridPlay.Margin;
            gridPlay.Margin = new Thickness(0, 0, 0, 0);
            // Row 0 with span 3 lets the border also cover the top row; leaving sets row 1 and
            // span 1 again.
            borderMain.SetValue(Grid.RowProperty, 0);
            borderMain.SetValue(Grid.RowSpanProperty, 3);
        }
    }
}
