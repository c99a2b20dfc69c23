using System;
using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// LocalControl.xaml 的交互逻辑：本地微课列表
    /// </summary>
    public partial class LocalControl : UserControl
    {
        LocalViewModel viewModel;

        public LocalControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 第一次显示时建立视图模型（构造时加载列表），之后有新保存的微课时刷新
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                if (viewModel == null)
                {
                    LocationInfoModel.HasNewLocationWkxFIles = false;
                    viewModel = new LocalViewModel();
                    viewModel.OnEditButtonClick += viewModel_OnEditButtonClick;
                    this.DataContext = viewModel;
                }
                else if (LocationInfoModel.HasNewLocationWkxFIles)
                {
                    LocationInfoModel.HasNewLocationWkxFIles = false;
                    txtsearch.Text = "";
                    viewModel.RefreshLocationList();
                }
            }
        }

        /// <summary>
        /// 编辑：打开修改窗口（标题与封面）
        /// </summary>
        private void viewModel_OnEditButtonClick(object sender, MicroItemEventArgs e)
        {
            WkxItemClass wkx = (WkxItemClass)e.Modelobj;
            ModifyWindow window = new ModifyWindow(wkx);
            window.ShowDialog();
        }

        #region 转发到视图模型
        /// <summary>
        /// 列表项（LocalWKXItem）的按钮点击冒泡到这里，按按钮名转发；发送者为该 ImageButton，其 DataContext 为 WkxItemClass
        /// </summary>
        private void lstWkx_Click(object sender, RoutedEventArgs e)
        {
            ImageButton button = e.OriginalSource as ImageButton;
            if (button == null)
            {
                return;
            }
            switch (button.Name)
            {
                case "btnPlay":
                    viewModel.PlayButton_Click(button, e);
                    break;
                case "btnEdit":
                    viewModel.EditButton_Click(button, e);
                    break;
                case "btnUpload":
                    viewModel.UploadButton_Click(button, e);
                    break;
            }
        }

        /// <summary>
        /// 勾选改变时通知选中数量
        /// </summary>
        private void lstWkx_CheckChanged(object sender, RoutedEventArgs e)
        {
            viewModel.CheckedCount = 0;
        }

        private void btnDelete_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteCheckedItem(sender, e);
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Refresh_Click(sender, e);
        }

        private void txtsearch_SearchBtnClick(object sender, EventArgs e)
        {
            viewModel.SearchBtnClick(sender, e);
        }
        #endregion
    }
}
