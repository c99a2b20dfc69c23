/*
 * Fullscreen playback window bound to its own FullscreenPlayViewModel. When the view model raises
 * UnIsFullChecked, the window stops its own playback, copies the position, volume and play state
 * into the shared PlayerViewModel.Interaction, and closes. Closing by any route clears IsFull on
 * the shared player.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.ViewModels;
using System.Windows.Ink;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// FullscreenPlayWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullscreenPlayWindow : Window
    {
        FullscreenPlayViewModel viewModel = new FullscreenPlayViewModel();

        public FullscreenPlayWindow()
        {
            this.InitializeComponent();

            // The subscription must be made before the view model can leave fullscreen, so it is
            // done in the constructor.
            viewModel.UnIsFullChecked += new EventHandler(Interaction_UnIsFullChecked);
            this.DataContext = viewModel;

            this.Loaded +=new RoutedEventHandler(FullscreenPlayWindow_Loaded);
        }

        private void FullscreenPlayWindow_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void Interaction_UnIsFullChecked(object sender, EventArgs e)
        {
            // 关闭当前播放
            viewModel.Close();

            // State is copied after this window's playback is closed and before the window closes,
            // so the shared player takes over at the same position, volume and play state.
            PlayerViewModel.Interaction.ChangePlayValue(viewModel.CurrentTimeValue);
            PlayerViewModel.Interaction.VolumeValue = viewModel.VolumeValue;
            PlayerViewModel.Interaction.IsPlay = viewModel.IsPlay;
            
            // 关闭全屏
            this.Close();
        }

        /// <summary>
        /// Runs on every close, including the close from Interaction_UnIsFullChecked, so IsFull is
        /// reset however the window is left.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            // 关闭全屏
            PlayerViewModel.Interaction.IsFull = false;
        }



    }
}
