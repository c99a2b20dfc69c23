/*
 * Builds a MicroDetailViewModel, stores it in the static MicroDetailViewModel.Interaction slot and
 * binds it as DataContext. Button clicks are forwarded to that view model. The view model answers
 * through OnMicroShowButtonClick and OnMicroSendCommentButtonClick, which this view handles by
 * opening modal windows. ToolTipVisibility is Visible while either dialog is open and becomes
 * Hidden once ShowDialog returns. Because the slot is static, creating another MicroDetailView
 * replaces the instance that every view's forwarding calls reach.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Windows.Ink;
using System.Xml.Schema;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.Controls.Windows;
namespace FenroVia.SyvaNo.Views
{
    /// <summary>
    /// MicroDetailView.xaml 的交互逻辑
    /// </summary>

    public partial class MicroDetailView : UserControl
    {
        public MicroDetailView()
        {
            InitializeComponent();
            // The instance must exist before the handlers below subscribe to it and before it
            // becomes the DataContext.
            MicroDetailViewModel.Interaction = new MicroDetailViewModel();
            MicroDetailViewModel.Interaction.OnMicroShowButtonClick += microDetailViewModel_OnMicroShowButtonClick;
            MicroDetailViewModel.Interaction.OnMicroSendCommentButtonClick += microDetailViewModel_OnMicroSendCommentButtonClick;
            this.DataContext = MicroDetailViewModel.Interaction;
        }

        #region 转发到视图模型
        private void ReturnButton_Click(object sender, RoutedEventArgs e)
        {
            MicroDetailViewModel.Interaction.ReturnButton_Click(sender, e);
        }

        private void MicroShow_Click(object sender, RoutedEventArgs e)
        {
            MicroDetailViewModel.Interaction.MicroShow_Click(sender, e);
        }

        private void CommentButton_Click(object sender, RoutedEventArgs e)
        {
            MicroDetailViewModel.Interaction.CommentButton_MouseDown(sender, e);
        }
        #endregion

        void microDetailViewModel_OnMicroSendCommentButtonClick(object sender, IViewModels.MicroItemEventArgs e)
        {
            var model = e.Modelobj as MicroWorkModel;
            SendMicroCommentWindow window = new SendMicroCommentWindow(model);
            MicroDetailViewModel.Interaction.ToolTipVisibility = System.Windows.Visibility.Visible;
            window.ShowDialog();
            MicroDetailViewModel.Interaction.ToolTipVisibility = System.Windows.Visibility.Hidden;
            // Removing the same model and reinserting it at its old index makes the
            // ObservableCollection raise change notifications, so bound item templates redraw with
            // the comment state while the list order stays the same.
            if (model.HasComment)
            {
                int index = MicroDetailViewModel.Interaction.MicroWorkModelList.IndexOf(model);
                MicroDetailViewModel.Interaction.MicroWorkModelList.RemoveAt(index);
                MicroDetailViewModel.Interaction.MicroWorkModelList.Insert(index, model);
            }
        }

        void microDetailViewModel_OnMicroShowButtonClick(object sender, IViewModels.MicroItemEventArgs e)
        {
            // Modelobj must be an ObservableCollection<WkxItemClass>, or the cast throws; ToList
            // hands the window a separate List holding the same items.
            var list = ((ObservableCollection<WkxItemClass>)e.Modelobj).ToList();
            MicroShowWindow window = new MicroShowWindow(list);
            MicroDetailViewModel.Interaction.ToolTipVisibility = System.Windows.Visibility.Visible;
            window.ShowDialog();
            MicroDetailViewModel.Interaction.ToolTipVisibility = System.Windows.Visibility.Hidden;
        }
    }
}
