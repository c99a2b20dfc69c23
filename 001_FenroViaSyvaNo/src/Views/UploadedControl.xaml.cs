/*
 * Code-behind for the uploaded list. It builds its UploadedViewModel lazily when the control
 * becomes visible with a logged-in user, and rebuilds it when the user changes or new uploads are
 * flagged. The view model's OnEditButtonClick and OnOpenSelectWindow events come back here to open
 * modal windows. A successful arrangement sets a static flag and offers to switch to the arranged
 * view. Other clicks are forwarded to the view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Controls.Windows;
namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// UploadedControl.xaml 的交互逻辑
    /// </summary>
    public partial class UploadedControl : UserControl
    {
        /// <summary>
        /// Id of the user the current viewModel was built for, compared on each show.
        /// </summary>
        string lastLoginId = string.Empty;
        /// <summary>
        /// Null until the first show with a logged-in user.
        /// </summary>
        MicroRecorder.ViewModels.UploadedViewModel viewModel;
        public UploadedControl()
        {
            InitializeComponent();
        }

        private void viewModel_OnEditButtonClick(object sender, FenroVia.SyvaNo.IViewModels.MicroItemEventArgs e)
        {
            // Modelobj must be a WkxItemClass; any other type makes this cast throw.
            WkxItemClass wkx = (WkxItemClass)e.Modelobj;
            ModifyWindow window = new ModifyWindow(wkx);
            window.ShowDialog();
        }

        void viewModel_OnOpenSelectWindow(object sender, EventArgs e)
        {
            // With nothing checked, the user is told to pick at least one item and no window
            // opens.
            if (viewModel.CheckedCount <= 0)
            {
                MessageBoxWindow.ShowBox("请先选择至少一个微课进行操作！");
                return;
            }
            ClassesSelectWindow window = new ClassesSelectWindow(viewModel);
            // Only a true result counts as success; a false or null result leaves all state
            // unchanged.
            if (window.ShowDialog() == true)
            {
                LocationInfoModel.HasNewArrangementedWkxFIles = true;
                viewModel.IsOnChecking = false;
                // Invoke is synchronous, so the follow-up question is answered before this handler
                // returns.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // The box is owned by the window hosting this control, and only OK switches to
                    // the arranged view.
                    bool? isLook = MessageBoxWindow.ShowBox("布置成功，是否立即查看已布置微课？", MessageBoxButton.OKCancel, Window.GetWindow(this));
                    if (isLook == true)
                    {
                        FenroVia.SyvaNo.ViewModels.MainWindowViewModel.Interaction.ArrangementedViewShow = true;
                    }
                }));
            }
        }

        private void checkBtn_Click(object sender, RoutedEventArgs e)
        {
            viewModel.CheckedCount = 0;
        }

        #region 转发到视图模型
        private void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.PlayButton_Click(sender, e);
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.EditButton_Click(sender, e);
        }

        private void ArrangeButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.ArrangeButton_Click(sender, e);
        }

        private void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteButton_Click(sender, e);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Refresh_Click(sender, e);
        }

        private void txtsearch_SearchBtnClick(object sender, EventArgs e)
        {
            viewModel.SearchBtnClick(sender, e);
        }

        private void svList_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Scrolling can happen before the first show has built the view model.
            if (viewModel != null)
            {
                viewModel.LstWKXItemScrollChanged(sender, e);
            }
        }
        #endregion

        private void parentWindow_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)//每次显示布置控件的时候，要判断是否有登录。
            {
                if (LoginUserModel.IsLogin)//已经登录,判断是否是重新登录了别的用户。
                {
                    // On every show after the first, the search text is cleared whether or not the
                    // view model is rebuilt below.
                    if (viewModel != null)
                        txtsearch.Text = "";
                    if (LoginUserModel.User.id != lastLoginId || LocationInfoModel.HasNewUploadWkxFIles)
                    {
                        // The flag is cleared before rebuilding, so one batch of uploads causes
                        // one rebuild.
                        LocationInfoModel.HasNewUploadWkxFIles = false;
                        viewModel = new MicroRecorder.ViewModels.UploadedViewModel();
                        viewModel.OnOpenSelectWindow += viewModel_OnOpenSelectWindow;
                        viewModel.OnEditButtonClick += viewModel_OnEditButtonClick;
                        this.DataContext = viewModel;
                        lastLoginId = LoginUserModel.User.id;
                    }
                }

            }

        }


    }
}
