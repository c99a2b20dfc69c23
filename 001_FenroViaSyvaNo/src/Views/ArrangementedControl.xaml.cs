using System.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// ArrangementedControl.xaml 的交互逻辑：已布置微课（按班级）
    /// </summary>
    public partial class ArrangementedControl : UserControl
    {
        /// <summary>
        /// 当前视图模型所属的用户Id，换了用户登录时重建视图模型
        /// </summary>
        string lastLoginId = string.Empty;
        ArrangementedViewModel viewModel;

        public ArrangementedControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 每次显示时：换了用户或有新的布置时重建视图模型（构造时按第一个班级加载列表）
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && LoginUserModel.IsLogin)
            {
                if (LoginUserModel.User.id != lastLoginId || LocationInfoModel.HasNewArrangementedWkxFIles)
                {
                    LocationInfoModel.HasNewArrangementedWkxFIles = false;
                    viewModel = new ArrangementedViewModel();
                    this.DataContext = viewModel;
                    lastLoginId = LoginUserModel.User.id;
                }
            }
        }

        #region 转发到视图模型
        /// <summary>
        /// 选择班级后按班级加载列表。只转发选中的班级：换用户时下拉框清空选择不应传给旧的视图模型
        /// </summary>
        private void cmbClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (viewModel != null && e.AddedItems.Count > 0)
            {
                viewModel.SelectClassItem = e.AddedItems[0] as TeacherInfo.Teams.DataItem;
            }
        }

        private void DeleteChecked_Click(object sender, RoutedEventArgs e)
        {
            viewModel.DeleteChecked_Click(sender, e);
        }

        private void Refresh_Click(object sender, RoutedEventArgs e)
        {
            viewModel.Refresh_Click(sender, e);
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            viewModel.InfoButton_Click(sender, e);
        }
        #endregion
    }
}
