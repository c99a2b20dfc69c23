using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// ClassesSelectWindow.xaml 的交互逻辑：选择班级，把选中的已上传微课布置下去
    /// </summary>
    public partial class ClassesSelectWindow : Window
    {
        /// <summary>
        /// 要布置的微课（已上传列表中选中的）
        /// </summary>
        private List<WkxItemClass> micros;

        public ClassesSelectWindow(MicroRecorder.ViewModels.UploadedViewModel viewModel)
        {
            this.InitializeComponent();
            if (MainWindowViewModel.Interaction.MainWindow != null)
                this.Owner = MainWindowViewModel.Interaction.MainWindow;

            micros = viewModel.Msglist.Where(c => c.IsChecket).ToList();
            tbkMicros.Text = "布置微课：" + string.Join("、", micros.Select(c => c.Title));
            txtTitle.Text = micros.Count > 0 ? micros[0].Title : "";
            dpStart.SelectedDate = DateTime.Today;
            dpEnd.SelectedDate = DateTime.Today.AddDays(7);
            // The team list is shared, so each dialog starts with no class picked.
            if (LoginUserModel.Teams != null)
            {
                LoginUserModel.Teams.ForEach(c => c.IsChecked = false);
                lstClasses.ItemsSource = LoginUserModel.Teams;
            }
        }

        /// <summary>
        /// 发布：选中的班级 × 选中的微课
        /// </summary>
        private void btnPublish_Click(object sender, RoutedEventArgs e)
        {
            var classes = LoginUserModel.Teams == null ? new List<TeacherInfo.Teams.DataItem>() : LoginUserModel.Teams.Where(c => c.IsChecked).ToList();
            if (classes.Count == 0)
            {
                MessageBoxWindow.ShowBox("请至少选择一个班级！", 0, this);
                return;
            }
            var model = new MicroInfo.ArrangeModel.Root()
            {
                publisherId = int.Parse(LoginUserModel.User.id),
                title = txtTitle.Text.Trim(),
                startDate = dpStart.SelectedDate.Value.ToString("yyyy-MM-dd HH:mm:ss"),
                // The lesson stays open through the whole last day.
                finishedDate = dpEnd.SelectedDate.Value.AddDays(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"),
                classList = classes.Select(c => new MicroInfo.ArrangeModel.ClassListItem() { relateId = c.id, relateName = c.name }).ToList(),
                microList = micros.Select(c => new MicroInfo.ArrangeModel.MicroListItem() { id = c.Id, title = c.Title }).ToList()
            };
            if (MicroHandlers.ArrangeMicros(model))
            {
                this.DialogResult = true;
            }
            else
            {
                MessageBoxWindow.ShowBox("布置失败，请稍后重试！", 0, this);
            }
        }
    }
}
