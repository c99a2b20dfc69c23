using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// ChecketFilesControl.xaml 的交互逻辑：打开PPT，列出其页面图片，插入选中的页面
    /// </summary>
    public partial class ChecketFilesControl : UserControl
    {
        /// <summary>
        /// 当前PPT的页面图片
        /// </summary>
        private ObservableCollection<FilesModel> files = new ObservableCollection<FilesModel>();

        /// <summary>
        /// 点击插入时触发，参数为选中的页面
        /// </summary>
        public event EventHandler<CheckedFilesEventArgs> InsertBtnClick;

        public ChecketFilesControl()
        {
            InitializeComponent();
            lstFiles.ItemsSource = files;
        }

        /// <summary>
        /// 打开PPT文件，由 PPTHelper 把每页转成图片放到临时目录
        /// </summary>
        private void btnOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "PPT文件|*.ppt;*.pptx";
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }
            if (!Directory.Exists(LocationInfoModel.TempPPtFile))
            {
                Directory.CreateDirectory(LocationInfoModel.TempPPtFile);
            }
            files.Clear();
            tbkFile.Text = Path.GetFileName(openFileDialog.FileName);
            // Without a valid licence PPTHelper returns no pages, so the list stays empty.
            var pages = PPTHelper.GetPPTPages(openFileDialog.FileName, LocationInfoModel.TempPPtFile);
            for (int i = 0; i < pages.Count; i++)
            {
                files.Add(new FilesModel() { Image = pages[i], Index = i + 1 });
            }
            tbkEmpty.Visibility = files.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 把选中的页面交给订阅者插入
        /// </summary>
        private void btnInsert_Click(object sender, RoutedEventArgs e)
        {
            var list = files.Where(c => c.IsChecked).ToList();
            if (list.Count == 0)
            {
                return;
            }
            if (InsertBtnClick != null)
            {
                InsertBtnClick(this, new CheckedFilesEventArgs() { ChecketedList = list });
            }
            list.ForEach(c => c.IsChecked = false);
        }
    }
}
