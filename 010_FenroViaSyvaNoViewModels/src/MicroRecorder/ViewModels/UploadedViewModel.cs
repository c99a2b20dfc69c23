/*
 * Backs the list of the logged-in user's uploaded lessons. It fetches them page by page through
 * MicroHandlers, turns each JSON record into a WkxItemClass, and queues one thread-pool download
 * per item for its thumbnail. A refresh or search clears the list, resets to page 1 and stores the
 * search title, and scrolling to the bottom appends the next page for that title. Selection lives
 * on each item's IsChecket flag, which the delete and arrange handlers read. IsOnChecking and
 * IsOnCheckingDelete switch the view between edit buttons, check boxes and delete mode, and edit
 * and select-window requests go out as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenroVia.SyvaNo.Models;
using System.Net;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Helpers;
using System.Threading;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows;
using System.Windows.Media.Imaging;
using System.ComponentModel;
using FenroVia.SyvaNo.Controls.Windows;
using System.Windows.Controls;
using FenroVia.SyvaNo.IViewModels;
using System.Windows.Threading;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.ViewModels;
using FenroVia.SyvaNo.ViewModels.MvvmFrame;
using System.Windows.Media.Animation;

namespace MicroRecorder.ViewModels
{

    /// <summary>
    /// 已上传微课视图模型
    /// </summary>
    public class UploadedViewModel : INotifyPropertyChanged, IUploadedViewModel
    {
        #region 字段

        /// <summary>
        /// 下载图片用的WebClient
        /// </summary>
        private WebClient client = new WebClient();
        /// <summary>
        /// 已上传微课列表
        /// </summary>
        private ObservableCollection<WkxItemClass> msglist = new ObservableCollection<WkxItemClass>();
        /// <summary>
        /// 是否选择过了
        /// </summary>
        private bool isSelectOver = false;
        /// <summary>
        /// 是否正在加载
        /// </summary>
        private bool _isListLoading = false;
        /// <summary>
        /// 当前列表的搜索标题，翻页时沿用
        /// </summary>
        private string searchTitle = string.Empty;

        #endregion

        #region 属性

        /// <summary>
        /// 已上传微课列表
        /// </summary>
        public ObservableCollection<WkxItemClass> Msglist
        {
            get { return msglist; }
            // Replacing the whole collection raises a change notification so bindings switch to
            // the new instance; GetUploadedList's worker delivers the first page this way.
            set { msglist = value; OnPropertyChanged("Msglist"); }
        }

        /// <summary>
        /// 是否正在选择微课，在选择微课时，将显示选择框
        /// </summary>
        private bool? isOnChecking = false;

        /// <summary>
        /// 是否正在选择微课，在选择微课时，将显示选择框
        /// true 将显示选择多选框 false 将显示修改按钮
        /// </summary>
        public bool? IsOnChecking
        {
            get { return isOnChecking; }
            set
            {
                // Setting false also unticks every checked item, so leaving selection mode drops
                // any pending choice; true and null leave the item flags as they are.
                isOnChecking = value;
                //不显示选择框
                if (value == false)
                {
                    //将全部清空
                    foreach (var c in this.Msglist.Where<WkxItemClass>(c => c.IsChecket))
                    {
                        c.IsChecket = false;
                    }
                }
                OnPropertyChanged("IsOnChecking");
            }
        }

        /// <summary>
        /// 当前页数
        /// </summary>
        private int _currentPageNo = 1;

        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPageNo
        {
            get { return _currentPageNo; }
            set { _currentPageNo = value; OnPropertyChanged("CurrentPageNo"); }
        }

        /// <summary>
        /// 每页数量
        /// </summary>
        private int _pageSize = 20;

        /// <summary>
        /// 每页的数量
        /// </summary>
        public int PageSize
        {
            get { return _pageSize; }
            set { _pageSize = value; OnPropertyChanged("PageSize"); }
        }

        /// <summary>
        /// 正在选择删除的小星
        /// </summary>
        private bool? isOnCheckingDelete = false;
        /// <summary>
        /// 是否正在选择微课，在选择微课时，将显示选择框
        /// true 将显示删除按钮 null按钮不显示 false 将显示修改按钮
        /// </summary>
        public bool? IsOnCheckingDelete
        {
            get { return isOnCheckingDelete; }
            set
            {
                isOnCheckingDelete = value;
                OnPropertyChanged("IsOnCheckingDelete");
                // True enters delete mode and sets IsOnChecking to null; false sets IsOnChecking
                // to false, and that setter then clears all item checks.
                if (value.Value)
                {
                    this.IsOnChecking = null;
                }
                else
                {
                    this.IsOnChecking = false;
                }
            }
        }

        /// <summary>
        /// 是否选择过了
        /// </summary>
        public bool IsSelectOver
        {
            get { return isSelectOver; }
            set
            {
                isSelectOver = value;
                OnPropertyChanged("IsSelectOver");
                // Every assignment, whatever its value, raises OnOpenSelectWindow with this view
                // model as sender and null arguments.
                OnOpenSelectWindow(this, null);
            }
        }

        /// <summary>
        /// 列表是否正在加载数据
        /// </summary>
        public bool IsListLoading
        {
            get
            {
                return _isListLoading;
            }
            set
            {
                _isListLoading = value;
                OnPropertyChanged("IsListLoading");
            }
        }
        /// <summary>
        /// 已经选择的数量
        /// </summary>

        private int checkedCount;
        /// <summary>
        /// 已经选择的数量
        /// </summary>
        public int CheckedCount
        {
            get
            {
                // The getter counts checked items on each read instead of returning the value the
                // setter stores; for example, 3 ticked items out of 20 give 3.
                return Msglist.Where<WkxItemClass>(c => c.IsChecket).Count();
            }
            set
            {
                checkedCount = value;
                OnPropertyChanged("CheckedCount");
            }
        }
        #endregion

        #region 构造
        /// <summary>
        /// Only a logged-in user triggers the initial page-1 load; otherwise the list stays empty
        /// until a refresh or a search.
        /// </summary>
        public UploadedViewModel()
        {
            //判断用户是否登录了，登录了才从网络上请求
            if (LoginUserModel.IsLogin)
            {
                //请求数据
                GetUploadedList();
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Runs on a thread-pool thread, one per list item, with its own WebClient, so downloads do
        /// not share the single client field; that client is disposed when the item is done.
        /// </summary>
        private void LoadImageByThread(object o)
        {
            WebClient client = new WebClient();
            var model = o as WkxItemClass;
            model.IsLoadingThumb = true;
            if (model != null)
            {
                if (!string.IsNullOrWhiteSpace(model.ThumbUrl))
                {
                    try
                    {
                        // Download and decode errors are swallowed, leaving BackImage unchanged;
                        // GetImageBrush itself returns null for bytes it cannot decode.
                        model.BackImage = GetImageBrush(client.DownloadData(model.ThumbUrl));
                    }
                    catch
                    { }
                }
            }
            client.Dispose();
            // IsLoadingThumb is true for the length of the download and false afterwards, whether
            // or not an image was set.
            model.IsLoadingThumb = false;
        }

        /// <summary>
        /// 获取已上传微课列表
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="title"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageNo"></param>
        /// <returns></returns>
        private List<WkxItemClass> GetUploadedMicros(string userID, string title, string pageSize, string pageNo)
        {
            List<WkxItemClass> msglist = null;
            // The request uses the logged-in user's id and the _pageSize and _currentPageNo
            // fields; of the method's parameters only title is passed on.
            string strResult = MicroHandlers.GetUploadMicros(LoginUserModel.User.id, title, _pageSize.ToString(), _currentPageNo.ToString());
            var result = JsonHelper.JsonSerializer<JsonResultModel<List<MicroInfo.MicroDetail>>>(strResult);
            // Result "0" marks success; any other code or an unparsable response makes the method
            // return null, which callers treat like an empty page.
            if (result != null && result.result == "0")
            {
                var reuslt = result.data;
                msglist = new List<WkxItemClass>();
                foreach (var d in reuslt)
                {
                    var item = new WkxItemClass()
                    {
                        Subject = d.subjectName,
                        Title = d.title,
                        Time = !string.IsNullOrEmpty(d.lessonLength) ? WkxFilesHelper.GetTimeString(int.Parse(d.lessonLength.ToString())) : "00:00",
                        Id = d.uuid,
                        UserIco = LoginUserModel.User.UserIcon,
                        Duration = !string.IsNullOrEmpty(d.lessonLength) ? d.lessonLength : "00:00",
                        WkxUrl = d.httpUrl,
                        ThumbUrl = d.thumbUrl
                    };
                    // The thumbnail download is queued before the item is added, so it runs
                    // alongside the rest of the parsing and fills BackImage later.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(LoadImageByThread), item);
                    DateTime dt;
                    // An unparsable createDate leaves CreateTime at its default value.
                    if (DateTime.TryParse(d.createDate, out dt))
                    {
                        item.CreateTime = dt;
                    }
                    msglist.Add(item);
                }
                msglist.OrderBy(t => t.CreateTime);
            }
            return msglist;

        }

        /// <summary>
        /// 获取已上传微课
        /// </summary>
        /// <param name="title"></param>
        private void GetUploadedList(string title = "")
        {
            // Clearing the list and resetting the page before the worker runs makes every refresh
            // or new search restart at page 1. searchTitle is saved so LstWKXItemScrollChanged
            // fetches later pages for the same search.
            Msglist.Clear();
            CurrentPageNo = 1;
            searchTitle = title;
            MainWindowViewModel.Interaction.SetLoadingVisbility(true);
            ThreadPool.QueueUserWorkItem(d =>
            {
                List<WkxItemClass> msg = GetUploadedMicros(LoginUserModel.User.id, title, _pageSize.ToString(), _currentPageNo.ToString());
                if (msg != null && msg.Count > 0)
                {
                    // The first page replaces the collection as a whole; an empty or failed result
                    // leaves the list that was just cleared above.
                    Msglist = new ObservableCollection<WkxItemClass>(msg);
                }
                // The loading overlay is hidden whether or not any items arrived.
                MainWindowViewModel.Interaction.SetLoadingVisbility(false);
            });
        }

        /// <summary>
        /// 获取图片画刷
        /// </summary>
        /// <param name="fileBytes">图片数据</param>
        /// <returns></returns>
        private BitmapImage GetImageBrush(byte[] fileBytes)
        {
            try
            {
                // Decode failures return null instead of throwing, so a bad thumbnail leaves the
                // item without an image.
                return ConverHelper.ToBitmapImage(fileBytes);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// 获取图片画刷
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        private BitmapImage GetImageBrush(string url)
        {
            try
            {
                // This overload downloads through the shared client field, unlike
                // LoadImageByThread; download errors also yield null.
                return GetImageBrush(client.DownloadData(url));
            }
            catch (Exception)
            {
                return null;
            }
        }



        #endregion

        #region 事件处理程序

        /// <summary>
        /// 打开选择框
        /// </summary>
        public event EventHandler OnOpenSelectWindow;


        /// <summary>
        /// 编辑按钮事件
        /// </summary>
        public event EventHandler<MicroItemEventArgs> OnEditButtonClick;
        /// <summary>
        /// 编辑按钮点击处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EditButton_Click(object sender, RoutedEventArgs e)
        {
            //获取数据
            WkxItemClass model = (WkxItemClass)((FrameworkElement)sender).DataContext;

            // The clicked element's DataContext is the list item, and it is forwarded in
            // MicroItemEventArgs for the subscriber to act on.
            OnEditButtonClick(this, new MicroItemEventArgs()
            {
                Modelobj = model
            });
        }

        /// <summary>
        /// 正在刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Refresh_Click(object sender, EventArgs e)
        {
            GetUploadedList();
        }

        /// <summary>
        /// 播放微课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            //获取数据
            WkxItemClass model = (WkxItemClass)((ImageButton)sender).DataContext;
            // Playback goes through the player view model's shared Interaction instance.
            PlayerViewModel.Interaction.PlayNew(model, false);
        }

        /// <summary>
        /// 删除微课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeleteButton_Click(object sender, RoutedEventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            //如果点击的是批量删除按钮，这里就在点击之前将本来已选中的微课进行一次删除操作

            var items = (from c in this.Msglist where c.IsChecket select c).ToList<WkxItemClass>();
            if (items.Count == 0)
            {
                MessageBoxWindow.ShowBox("没有选择要删除的微课！");
                return;
            }
            // Deletion proceeds only when the OK/Cancel box returns true.
            if (!MessageBoxWindow.ShowBox("确定要删除选择的微课吗？", MessageBoxButton.OKCancel).Value)
            {
                //取消删除
                return;
            }
            foreach (var model in items)
            {
                if (model.IsChecket)
                {
                    // Each item is deleted by its own server call. Success removes it from Msglist
                    // on the UI dispatcher; failure adds its title to the message.
                    if (MicroHandlers.Delete(model.Id, LoginUserModel.User.id))
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.Msglist.Remove(model);
                        }));
                    }
                    else
                    {
                        // Each failed title gets a trailing separator; for example, two failures
                        // give 【A】、【B】、.
                        sb.Append("【").Append(model.Title).Append("】、");
                    }
                }
            }
            if (sb.Length > 0)
            {
                // This drops the final separator before the closing text, so the message lists
                // 【A】、【B】 followed by the sentence saying these lessons are assigned and cannot be
                // deleted.
                sb.Remove(sb.Length - 1, 1);
                sb.Append("微课已布置，不允许删除！");
                MessageBoxWindow.ShowBox(sb.ToString());
            }
            // Leaving delete mode sets IsOnChecking to false, which also clears the checks of any
            // items that failed to delete.
            this.IsOnCheckingDelete = false;
        }

        /// <summary>
        /// 布置微课
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ArrangeButton_Click(object sender, RoutedEventArgs e)
        {
            WkxItemClass clickedItem = (WkxItemClass)((ImageButton)sender).DataContext;
            // The item is looked up again in Msglist by Id; if it is no longer in the list,
            // nothing happens.
            var item = (from c in this.Msglist where c.Id == clickedItem.Id select c).FirstOrDefault<WkxItemClass>();
            if (item == null)
            {
                return;
            }
            //将当前单击的小星选择状态改变，将会自动将其他项的状态改变，并打开布置微课窗口
            item.IsChecket = true;
            // The item stays checked only while OnOpenSelectWindow runs, so the handler sees
            // exactly this item as selected; it is unchecked again right after.
            OnOpenSelectWindow(this, null);
            item.IsChecket = false;
        }

        /// <summary>
        /// 搜索框搜索按钮事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SearchBtnClick(object sender, EventArgs e)
        {
            // The sender must be a SearchTextBox; its text becomes the new search, which restarts
            // at page 1.
            SerachMsgList((sender as SearchTextBox).Text);
        }

        /// <summary>
        /// 微课列表滚动改变事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void LstWKXItemScrollChanged(object sender, EventArgs e)
        {
            var scrollViewer = sender as ScrollViewer;
            if (scrollViewer != null)
            {
                // Fires only at the bottom of a list that can scroll, so a list shorter than the
                // view never loads a second page.
                // While a page is loading, further scroll events start no other load.
                if (scrollViewer.ScrollableHeight > 0 && scrollViewer.VerticalOffset >= scrollViewer.ScrollableHeight && !this.IsListLoading)
                {
                    this.IsListLoading = true;
                    ThreadPool.QueueUserWorkItem(new WaitCallback(d =>
                    {
                        CurrentPageNo += 1;
                        // Later pages are fetched with the title of the current search, so they
                        // continue its results.
                        var items = GetUploadedMicros(LoginUserModel.User.id, searchTitle, _pageSize.ToString(), _currentPageNo.ToString());
                        if (items != null && items.Count > 0)
                        {
                            // Items are added on the UI dispatcher, one Invoke per item, because
                            // the bound ObservableCollection must be changed on the thread that
                            // owns the view.
                            items.ForEach(t =>
                            {
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    this.Msglist.Add(t);
                                }));
                            });
                        }
                        // The flag is cleared even when the page came back empty, so reaching the
                        // bottom again fetches once more; CurrentPageNo has already advanced by
                        // then.
                        this.IsListLoading = false;
                    }));
                }
            }
        }

        /// <summary>
        /// 搜索微课按标题
        /// </summary>
        /// <param name="text">搜索文本</param>
        public void SerachMsgList(string text)
        {
            GetUploadedList(text);
        }


        #endregion

        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// No dispatcher switch happens here, so notifications fire on whichever thread set the
        /// property, including the thread-pool workers above.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
