/*
 * Hosts an inner equilControl whose DataContext is an EquilRecorderControlViewModel, and puts a
 * RecordingViewModel over it as this control's DataContext. The RecordingViewModel is built on
 * Loaded and again each time equilControl becomes visible. It is set to null when the control is
 * hidden or when its context has another type. Toolbar clicks are forwarded to whichever instance
 * is current. A resize records the old and new sizes on the equil view model, clears its strokes
 * and queues a page redraw. Full-screen mode hides panels, moves pnlTool into gridToolFull and
 * collapses the main window's top panel.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using SyvaNo;
using System.Windows.Ink;
using System.Xml.Schema;
using SyvaNo.Views;
using CustomWPFColorPicker;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.IViewModels;
namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// RecordingControl.xaml 的交互逻辑
    /// </summary>
    public partial class RecordingControl : UserControl
    {        
        /// <summary>
        /// The handlers are attached after InitializeComponent because equilControl exists only
        /// from then on.
        /// </summary>
        public RecordingControl()
        {           
            InitializeComponent();
            equilControl.Loaded+=new RoutedEventHandler(equilControl_Loaded);
            equilControl.IsVisibleChanged+=new DependencyPropertyChangedEventHandler(EquilControl_IsVisibleChanged);
            equilControl.SizeChanged += new SizeChangedEventHandler(equilControl_SizeChanged);
        }
        bool isInitequilViewModelEvent = false;
        /// <summary>
        /// Unlike viewModel, this is kept after the control is hidden, so later resizes still
        /// record their sizes on it.
        /// </summary>
        EquilRecorderControlViewModel equilViewModel = null;
        void equilControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Before Loaded or the first show there is no equil view model to update, so the
            // resize is ignored.
            if (null == equilViewModel)
            {
                return;
            }
            // Both sizes are stored before any redraw is queued, so RefreshCurPage runs only after
            // they are in place.
            equilViewModel.InkCanvasSizeBefore = e.PreviousSize;
            equilViewModel.InkCanvasSizeAfter = e.NewSize;
            // Strokes are cleared and the page redrawn only when the media has pages. A hidden
            // control has no view model and no page to redraw.
            if (viewModel != null && viewModel.Media.pages != null)
            {
                equilViewModel.CurCanvas.Strokes.Clear();
                // The hop through the thread pool and back to the dispatcher makes RefreshCurPage
                // run later on the UI thread, not inside this SizeChanged call; by then the control
                // may have been hidden.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback((object ee) =>
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (viewModel != null)
                            viewModel.RefreshCurPage();
                    }));
                }));
            }
        }
        private void EquilControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only a show whose equilControl context is an EquilRecorderControlViewModel builds a
            // view model; every other change, hiding included, falls to the else branch.
            if ((bool)e.NewValue && equilControl.DataContext is EquilRecorderControlViewModel)
            {
                if (equilControl.DataContext is EquilRecorderControlViewModel)
                {
                    equilViewModel = (EquilRecorderControlViewModel)equilControl.DataContext;
                    // Each show creates a fresh RecordingViewModel and drops the previous one, so
                    // state held only in the old instance does not carry over.
                    viewModel = new RecordingViewModel(equilViewModel);
                    this.DataContext = viewModel;
                    if (!isInitequilViewModelEvent)
                    {
                        isInitequilViewModelEvent = true;
                    }
                }
            }
            else
            {
                // With viewModel null, the refresh queued in equilControl_SizeChanged is skipped.
                viewModel = null;
            }
        }
        private void equilControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded casts directly, so a DataContext of another type throws here. Loaded and the
            // first show may each build an instance, and whichever assigns last becomes the
            // DataContext.
            equilViewModel = (EquilRecorderControlViewModel)equilControl.DataContext;
            viewModel = new RecordingViewModel(equilViewModel);
            this.DataContext = viewModel;
        }
        RecordingViewModel viewModel;
   
    
    
        void Button_Click(object sender, RoutedEventArgs e)
        {
            HowConnectPenWindow window = new HowConnectPenWindow();
            window.ShowDialog();
        }

        void ColorPickerControlView_OnColorChange(object sender, EventArgs e)
        {
            // The picker passes itself as sender, and its CurrentColor becomes the view model's
            // Burshstr.
            viewModel.Burshstr = ((ColorPickerControlView)sender).CurrentColor;          
        }
        private void btnFull_Click(object sender, RoutedEventArgs e)
        {
            this.pnlTop.Visibility = System.Windows.Visibility.Collapsed;
            this.gridPage.Visibility = System.Windows.Visibility.Collapsed;
            this.gridInfo.Visibility = System.Windows.Visibility.Collapsed;
            this.btnFull.Visibility = System.Windows.Visibility.Collapsed;
            this.btnExiFull.Visibility = System.Windows.Visibility.Visible;
            // pnlTool must be removed from gridTool before it is added to gridToolFull, since a
            // WPF element can have only one parent and Add would otherwise throw.
            this.gridTool.Children.Remove(this.pnlTool);
            this.gridToolFull.Children.Add(this.pnlTool);
            // MainWindowViewModel.Interaction.MainWindow must be a MainWindow, or the cast throws.
            MainWindow parent = (MainWindow)MainWindowViewModel.Interaction.MainWindow;
            parent.pnlMainTop.Visibility = System.Windows.Visibility.Collapsed;
            parent.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Reverses btnFull_Click: panels, buttons and the main window's top panel are shown again,
        /// and pnlTool moves back to gridTool. WindowState is not touched, so the window stays
        /// maximized.
        /// </summary>
        private void btnExiFull_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)MainWindowViewModel.Interaction.MainWindow).pnlMainTop.Visibility = System.Windows.Visibility.Visible;
            this.pnlTop.Visibility = System.Windows.Visibility.Visible;
            this.gridPage.Visibility = System.Windows.Visibility.Visible;
            this.gridInfo.Visibility = System.Windows.Visibility.Visible;
            this.btnFull.Visibility = System.Windows.Visibility.Visible;
            this.btnExiFull.Visibility = System.Windows.Visibility.Collapsed;
            // As in btnFull_Click, the removal must come before the add to the other grid.
            this.gridToolFull.Children.Remove(this.pnlTool);
            this.gridTool.Children.Add(this.pnlTool);
        }

        #region 转发到视图模型
        /// <summary>
        /// Each forwarder calls the current viewModel, which exists only after Loaded or after a
        /// show with the expected context.
        /// </summary>
        private void PenReConn_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PenReConnClick(sender, e);
        }

        private void tmpen_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PenClick(sender, e);
        }

        private void PenThickness_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ChangePenThicknessClick(sender, e);
        }

        private void btnEraser_Click(object sender, RoutedEventArgs e)
        {
            viewModel.EraserClick(sender, e);
        }

        private void TopPicture_Click(object sender, RoutedEventArgs e)
        {
            viewModel.TopPictureChecked(sender, e);
        }

        private void BackGround_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ChangeBackGroundClick(sender, e);
        }

        private void btnRevoke_Click(object sender, RoutedEventArgs e)
        {
            viewModel.RevokeButtonClick(sender, e);
        }

        private void btnRecovery_Click(object sender, RoutedEventArgs e)
        {
            viewModel.RecoveryButtonClick(sender, e);
        }

        private void CoverPage_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CoverPageClick(sender, e);
        }

        private void BeforeBackImage_Click(object sender, RoutedEventArgs e)
        {
            viewModel.BeforeBackImageButtonClick(sender, e);
        }

        private void NextBackImage_Click(object sender, RoutedEventArgs e)
        {
            viewModel.NextBackImageButtonClick(sender, e);
        }

        private void AutoBackImage_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AutoBackImageButtonClick(sender, e);
        }

        private void AddNewPage_Click(object sender, RoutedEventArgs e)
        {
            viewModel.AddNewPage(sender, e);
        }

        private void DeletePage_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteButtonClick(sender, e);
        }

        private void Page_Click(object sender, RoutedEventArgs e)
        {
            viewModel.OnPageClick(sender, e);
        }

        /// <summary>
        /// The CheckedFilesEventArgs from the files control is passed through unchanged.
        /// </summary>
        private void ChecketFilesControl_InsertBtnClick(object sender, CheckedFilesEventArgs e)
        {
            viewModel.ChecketFilesControl_InsertBtnClick(sender, e);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            viewModel.SaveChecked(sender, e);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ExitChecked(sender, e);
        }
        #endregion
    }
}
