/*
 * Backs a dialog for writing or viewing a comment on a submitted work. The constructor chooses the
 * title from the model's HasComment flag and preloads an existing comment. Sending checks that
 * text was entered, posts it with MicroHandlers.SendAReviews and, on success, writes the comment
 * back into the shared MicroWorkModel before closing. The close and drag handlers take their
 * window either from the sender itself or from the window that owns the sending element.
 */
using System.Collections.ObjectModel;
using FenroVia.SyvaNo.Models;
using System.ComponentModel;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Controls.Windows;
using System.Windows;
using FenroVia.SyvaNo.Helpers;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;

namespace FenroVia.SyvaNo.ViewModels
{
    public class SendMicroCommentViewModel : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }

        /// <summary>
        /// Holds a single preset category, id 0, for commonly used praise phrases.
        /// </summary>
        private ObservableCollection<IdModel> commentTypes=new ObservableCollection<IdModel>(){
         new IdModel{Id=0,Item="常用表扬语句"}
        };
        public ObservableCollection<IdModel> CommentTypes
        {
            get { return commentTypes; }
            set { commentTypes = value; }
        }

        private string comment;

        public string Comment
        {
            get { return comment; }
            set { comment = value; OnPropertyChanged("Comment"); }
        }

        private MicroWorkModel MicroInfo = null;

        private string windowTitle;
        /// <summary>
        /// 窗口标题
        /// </summary>
        public string WindowTitle
        {
            get { return windowTitle; }
            set { windowTitle = value; OnPropertyChanged("WindowTitle"); }
        }

        private int i = 0;
        public SendMicroCommentViewModel(MicroWorkModel model)
        {
            MicroInfo = model;
            // A model without a comment opens in write mode with an empty box; one with a comment
            // shows that comment under the viewing title.
            if (!model.HasComment)
            {
                WindowTitle = "发表评语";
            }
            else
            {
                Comment = model.Comment;
                WindowTitle = "查看评语";
            }
        }

        public void Close_Click(object sender, RoutedEventArgs e)
        {
            Window w = sender as Window;
            if (w != null)
            {
                // Setting DialogResult closes a window shown with ShowDialog, and false marks the
                // dialog as cancelled.
                w.DialogResult = false;
            }
            else
            {
                // When the sender is an element inside the window, Window.GetWindow finds its
                // owning window; if none is found, nothing closes.
                w = Window.GetWindow(sender as DependencyObject);
                if (w != null)
                {
                    w.DialogResult = false;
                }
            }
        }
        /// <summary>
        /// 窗体拖动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            Window w = sender as Window;
            if (w != null)
            {
                w.DragMove();
            }
            else
            {
                w = Window.GetWindow(sender as DependencyObject);
                if (w != null)
                {
                    w.DragMove();
                }
            }
        }

        public void Window_DoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 发送评语
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SendCommon_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Comment))
            {
                MessageBoxWindow.ShowBox("评语不能为空，请先输入评语！");
                return;
            }
            // reward is set to "3" on the shared record before the call and keeps that value
            // whatever the call returns.
            MicroInfo.RecordItem.reward = "3";
            if (MicroHandlers.SendAReviews(this.Comment, MicroInfo.RecordItem.publishedMicroId, MicroInfo.RecordItem.reward, MicroInfo.RecordItem.userId))
            {
                // On success the caller's model is updated in place, so its holder sees the new
                // comment and HasComment true after the dialog closes; a failed send leaves the
                // dialog open.
                MicroInfo.Comment = this.Comment;
                MicroInfo.HasComment = true;
                Window w = sender as Window;
                if (w != null)
                {
                    // This path also sets DialogResult to false, so a sent comment and a cancel
                    // return the same result; HasComment tells them apart.
                    w.DialogResult = false;
                }
                else
                {
                    w = Window.GetWindow(sender as DependencyObject);
                    if (w != null)
                    {
                        w.DialogResult = false;
                    }
                }
            }
        }

    }
}
