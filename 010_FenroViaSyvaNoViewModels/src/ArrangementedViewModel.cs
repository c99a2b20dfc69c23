/*
 * Lists the micro-lessons already assigned to the logged-in teacher's classes, and reloads them
 * whenever the selected class changes or a refresh is requested. The constructor fills ClassList
 * from the login's teams and selects the first class, and that selection, through the
 * SelectClassItem setter, starts the first load. ChangeMsgList fetches and parses on a thread-pool
 * thread and adds each entry on the UI thread, using loadCount so only the newest load reaches
 * Msglist. Deletion sends one server request per checked entry and removes only the entries the
 * server accepted.
 */
using System;
using System.Windows;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using static FenroVia.SyvaNo.Models.TeacherInfo.Teams;
using FenroVia.SyvaNo.DataHandler;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using FenroVia.SyvaNo.Helpers;
using System.Windows.Threading;
using System.Threading;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 已发微课模型
    /// </summary>
    public class ArrangementedViewModel : System.ComponentModel.INotifyPropertyChanged, IArrangementedViewModel
    {
        /// <summary>
        /// 0代表取消全部选择；1代表全部选择；2代表半选
        /// </summary>
        private bool? isOnCheckingDelete = false;
        public bool? IsOnCheckingDelete
        {
            get { return isOnCheckingDelete; }
            set
            {
                isOnCheckingDelete = value;
                OnPropertyChanged("IsOnCheckingDelete");
            }
        }

        public ArrangementedViewModel()
        {
            // With no login or no teams, both lists stay empty and nothing is loaded.
            if (LoginUserModel.IsLogin && LoginUserModel.Teams != null)
            {
                foreach (DataItem item in LoginUserModel.Teams)
                {
                    ClassList.Add(item);
                }
                // If ClassList is empty, FirstOrDefault returns null, which equals the current
                // field, so the setter skips ChangeMsgList and no no-class message appears.
                if (SelectClassItem == null)
                {
                    SelectClassItem = ClassList.FirstOrDefault();
                }
            }
        }
        /// <summary>
        /// 被选择班级
        /// </summary>
        private DataItem selectClassItem;
        /// <summary>
        /// 被选择班级
        /// </summary>
        public DataItem SelectClassItem
        {
            get { return selectClassItem; }
            set
            {
                // Reloads only on an actual change, so selecting the same class again keeps the
                // list; ChangeMsgList gets the new value as an argument, so assigning the field
                // afterwards is fine.
                if (value != selectClassItem)
                {
                    ChangeMsgList(value);
                }
                selectClassItem = value;
                OnPropertyChanged("SelectClassItem");
            }
        }

        /// <summary>
        /// 班级列表
        /// </summary>
        private ObservableCollection<DataItem> classList = new ObservableCollection<DataItem>();
        /// <summary>
        /// 班级列表
        /// </summary>
        public ObservableCollection<DataItem> ClassList
        {
            get { return classList; }
            set { classList = value; }
        }

        /// <summary>
        /// 列表项
        /// </summary>
        private ObservableCollection<ArrangementedModel> msglist = new ObservableCollection<ArrangementedModel>();
        /// <summary>
        /// 列表项
        /// </summary>
        public ObservableCollection<ArrangementedModel> Msglist
        {
            get { return msglist; }
            set { msglist = value; }
        }

        /// <summary>
        /// 查看详情
        /// </summary>
        public void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            // The clicked element's DataContext is the list entry it was generated for, and it is
            // passed to LoadDetail along with this view model.
            var targetModel = (ArrangementedModel)((FrameworkElement)sender).DataContext;
            var interction = MainWindowViewModel.Interaction;
            interction.MainContextState = null;
            MicroDetailViewModel.Interaction.LoadDetail(this, targetModel);
        }

        /// <summary>
        /// 删除选择的信息
        /// </summary>
        public void DeleteChecked_Click(object sender, RoutedEventArgs e)
        {
            // ToList takes a snapshot, so removing entries from Msglist inside the loop does not
            // disturb the enumeration.
            var list = Msglist.Where(c => c.IsChecket).ToList();
            if (list.Count == 0)
            {
                MessageBoxWindow.ShowBox("没有选择要删除的内容！");
                return;
            }

            var result = MessageBoxWindow.ShowBox("确定要删除选择的内容吗？", MsgBoxType.YesNo);
            if (!result.Value) return;
            foreach (var model in list)
            {
                if (!model.IsChecket) continue;
                // Each entry is deleted by its own request, and an entry whose request fails stays
                // in the list, still checked.
                if (MicroHandlers.DeleteArrangedMicro(model.MicroUUId, model.ClassId))
                {
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        this.Msglist.Remove(model);
                    }));
                }
            }
            IsOnCheckingDelete = false;
        }
        /// <summary>
        /// 刷新界面事件
        /// </summary>
        public void Refresh_Click(object sender, EventArgs e)
        {
            // Reloads the current class even though it has not changed; with no class selected
            // this shows the no-class message.
            ChangeMsgList(SelectClassItem);
        }

        string deleteLock = "";
        /// <summary>
        /// 加载次数，只有最后一次加载的结果加入列表
        /// </summary>
        int loadCount = 0;
        /// <summary>
        /// 根据班级Id列表，更新微课列表
        /// </summary>
        private void ChangeMsgList(DataItem classItem)
        {
            if (classItem == null)
            {
                MessageBoxWindow.ShowBox("您的账号还没有分配班级！");
                return;
            }
            // Cleared at once, before the background fetch starts, so the previous class's entries
            // disappear immediately.
            Msglist.Clear();
            // Each call takes a new number: if load 1 is still running when the user switches
            // class, loadCount becomes 2 and every entry load 1 later tries to add is dropped.
            int load = ++loadCount;
            MainWindowViewModel.Interaction.SetLoadingVisbility(true);
            ThreadPool.QueueUserWorkItem(c =>
            {
                var json = MicroHandlers.GetArrangedMicros(LoginUserModel.User.id, classItem.id, "", "");
                var result = JsonHelper.JsonSerializer<JsonResultModel<List<SyvaNo.Models.MicroInfo.ArrangeManage.DataItem>>>(json);
                // A null parse result or a result code other than "0" only hides the loading
                // indicator; the list stays empty and no message is shown.
                if (result == null || result.result != "0")
                {
                    MainWindowViewModel.Interaction.SetLoadingVisbility(false);
                    return;
                }
                var items = result.data;
                foreach (var item in items)
                {
                    // Counts and dates are parsed from the server's string fields, and WeiKeCount
                    // is the number of entries in realMicroList.
                    var model = new ArrangementedModel()
                    {
                        MicroList = item.realMicroList,
                        Doed = int.Parse(item.finishedCount),
                        Doing = int.Parse(item.unFinishedCount),
                        StartTime = DateTime.Parse(item.startDate),
                        EndTime = DateTime.Parse(item.finishedDate),
                        WeiKeCount = item.realMicroList.Count,
                        UserIco = LoginUserModel.User.UserIcon,
                        ClassName = classItem.name,
                        ClassId = item.relateId,
                        SendTitle = item.title,
                        BackImage = "/Images/backImageList/moren.jpg",
                        MicroUUId = item.publishMicroLessonId,
                    };
                    // Invoke blocks the worker until each add has run on the UI thread, so Msglist
                    // is only ever changed there.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        // 已切换班级或再次刷新时，丢弃旧加载的结果
                        if (load == loadCount) Msglist.Add(model);
                    }));
                }
                items.Clear();
                // Runs even when a newer load is still in progress, so the indicator can disappear
                // before that newer load finishes.
                MainWindowViewModel.Interaction.SetLoadingVisbility(false);
            });

        }
        /// <summary>
        /// 详细点击
        /// </summary>
        public event EventHandler<MicroItemEventArgs> OnMicroInfoClick;
        #region INotifyPropertyChanged Members
        /// <summary>
        /// 属性更改信息
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
