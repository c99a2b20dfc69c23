/*
 * Lists the local micro-lesson files, lets the user check, search, delete and upload them, and
 * exposes the selection and upload modes for binding. A refresh reads the file models on a pool
 * thread and fills two collections through the dispatcher: allList keeps everything from the last
 * refresh, and Msglist is what the view shows. Search refills Msglist from allList. Delete and
 * upload work on a snapshot of Msglist taken on the UI thread, then run on pool threads. Setting
 * IsOnUploading to true starts a batch upload, which later flips the flag back to false itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using System.Windows;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Controls;
using System.Threading;
using System.IO;


namespace FenroVia.SyvaNo.ViewModels
{

    /// <summary>
    /// 本地微课视图模型
    /// </summary>
    public class LocalViewModel : INotifyPropertyChanged, ILocalViewModel
    {

        /// <summary>
        /// 构造时加载本地微课列表
        /// </summary>
        public LocalViewModel()
        {
            // The refresh only queues work and returns, so both lists are still empty when the
            // constructor finishes and fill in later through the dispatcher.
            RefreshLocationList();
        }

        /// <summary>
        /// 微课项集合
        /// </summary>
        private ObservableCollection<WkxItemClass> msglist = new ObservableCollection<WkxItemClass>();

        /// <summary>
        /// 刷新得到的全部微课项，搜索从这里查找
        /// </summary>
        private List<WkxItemClass> allList = new List<WkxItemClass>();

        /// <summary>
        /// 微课项集合
        /// </summary>
        public ObservableCollection<WkxItemClass> Msglist
        {
            get { return msglist; }
            // Replacing the instance leaves allList untouched, so a later search still filters the
            // items from the last refresh.
            set
            {//修改显示集合
                msglist = value;
                OnPropertyChanged("Msglist");
            }
        }

        /// <summary>
        /// Three states are used: false for normal mode, true while selecting for upload, and null
        /// while the delete selection is active.
        /// </summary>
        private Nullable<bool> isOnChecking = false;
        /// <summary>
        /// 是否处于选择状态
        /// </summary>
        public Nullable<bool> IsOnChecking
        {
            get { return isOnChecking; }
            set
            {
                isOnChecking = value;
                // Entering either selection mode (true or null) unchecks every displayed item, so
                // each mode starts with nothing checked; setting false keeps the current checks.
                if (value == null || value == true)
                {
                    var checket = from c in Msglist
                                  where c.IsChecket
                                  select c;
                    foreach (var item in checket)
                    {
                        item.IsChecket = false;
                    }
                }
                OnPropertyChanged("IsOnChecking");
            }
        }

        private Nullable<bool> isOnCheckingDelete = false;
        /// <summary>
        /// 是否处于删除选择状态
        /// </summary>
        public Nullable<bool> IsOnCheckingDelete
        {
            get { return isOnCheckingDelete; }
            set
            {
                // The notification is raised before IsOnChecking changes, and a non-null value is
                // required here because of the Value read below.
                isOnCheckingDelete = value;
                OnPropertyChanged("IsOnCheckingDelete");
                //为删除状态时 禁用上传
                if (value.Value)
                {
                    // Going through the IsOnChecking setter also clears all checks, because null
                    // takes the clearing branch there.
                    IsOnChecking = null;
                }
                else
                {
                    //为正常状态
                    IsOnChecking = false;
                }
            }
        }
        /// <summary>
        /// 当前是否处于正在上传状态
        /// </summary>
        private bool isOnUploading = false;
        /// <summary>
        /// 当前是否处于正在上传状态
        /// </summary>
        public bool IsOnUploading
        {
            get { return isOnUploading; }
            set
            {
                isOnUploading = value;
                OnPropertyChanged("IsOnUploading");


                // Only true starts an upload. UploadCheckedMicroFiles sets the flag back by
                // negating it, which re-enters this setter with false, so no second upload starts.
                if (value)
                {
                    //开始上传 
                    UploadCheckedMicroFiles();
                }
            }
        }
        /// <summary>
        /// 选中的文件数量
        /// </summary>
        private int checkedCount = 0;
        /// <summary>
        /// 选中的文件数量
        /// </summary>
        public int CheckedCount
        {
            get
            {
                // The count is computed fresh from Msglist on every read. Checked items hidden by
                // a search are not counted; the setter only raises the notification so bindings
                // read it again.
                int count = (from c in Msglist
                             where c.IsChecket
                             select c).Count();
                return count;
            }
            set
            {
                checkedCount = value;
                OnPropertyChanged("CheckedCount");
            }
        }
        /// <summary>
        /// 播放按钮点击事件
        /// </summary>
        /// <param name="sender">ImageButton</param>
        /// <param name="e"></param>
        public void PlayButton_Click(object sender, RoutedEventArgs e)
        {
            // The row's item is the button's DataContext and is handed to the player with false as
            // the second argument.
            WkxItemClass item = ((sender as ImageButton).DataContext as WkxItemClass);
            PlayerViewModel.Interaction.PlayNew(item, false);
        }
        /// <summary>
        /// 编辑按钮按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EditButton_Click(object sender, RoutedEventArgs e)
        {
            // Subscribers receive the row item through MicroItemEventArgs.Modelobj, with this view
            // model as the sender.
            WkxItemClass item = ((ImageButton)sender).DataContext as WkxItemClass;
            //触发微课预览事件 预览 编辑微课
            OnEditButtonClick(this, new MicroItemEventArgs()
            {
                Modelobj = item
            });
        }
        /// <summary>
        /// 上传按钮按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void UploadButton_Click(object sender, RoutedEventArgs e)
        {
            // The login check runs on the UI thread, so nothing is queued when no user is logged
            // in.
            if (!LoginUserModel.IsLogin)
            {
                MessageBoxWindow.ShowBox(" 请登陆后再上传微课");
                return;
            }
            //开启线程上传
            ThreadPool.QueueUserWorkItem((s) =>
           {
               WkxItemClass item = null;
               ImageButton button = sender as ImageButton;
               // DataContext is read through a synchronous Dispatcher.Invoke because the button
               // belongs to the UI thread; item is set before the pool thread continues.
               Application.Current.Dispatcher.Invoke(new Action(() =>
               {

                   item = button.DataContext as WkxItemClass;
               }));
               // The item is marked uploading, checked and at state 0 before the handler runs, the
               // same preparation the batch upload uses.
               item.IsUploading = true;
               item.IsChecket = true;
               item.UploadState = 0;

               //个人客户端上传
               lock (lockObject)
               {
                   MicroHandlers handler = new MicroHandlers();
                   handler.UploadMicros2(item);
               }

           });
        }

        /// <summary>
        /// 锁定上传线程
        /// </summary>
        string lockObject = string.Empty;


        /// <summary>
        /// 删除选中项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeleteCheckedItem(object sender, RoutedEventArgs e)
        {
            // The count covers only displayed items, so when the only checked items are hidden by
            // a search, the method returns without asking.
            if (CheckedCount <= 0)
                return;
            bool? r = MessageBoxWindow.ShowBox("确定删除选中的微课文件？", 1);

            // Only an explicit true from the dialog proceeds; false or null cancels the deletion.
            if (r == true)
            {
                // Snapshots the checked items first, here on the UI thread, because removing from
                // Msglist while enumerating it, or a refresh refilling it meanwhile, would throw.
                var deleteitems = Msglist.Where(c => c.IsChecket).ToList();
                ThreadPool.QueueUserWorkItem((s) =>
                {
                    foreach (var model in deleteitems)
                    {
                        // The flag is read again on the pool thread, so an item unchecked after
                        // the snapshot is skipped.
                        if (model.IsChecket)
                        {
                            try
                            {
                                #region 删除文件
                                string path = model.FilePath;
                                if (File.Exists(path))
                                {
                                    File.Delete(path);
                                }
                                // The sidecar files share the folder and base name of the item
                                // file, e.g. C:\w\abc.x gives C:\w\abc.json and C:\w\abc.png. Each
                                // one is deleted only if it exists.
                                string jsonpath = Path.GetDirectoryName(path) + "\\" + Path.GetFileNameWithoutExtension(path) + ".json";
                                string imgpath = Path.GetDirectoryName(path) + "\\" + Path.GetFileNameWithoutExtension(path) + ".png";
                                if (File.Exists(jsonpath))
                                {
                                    File.Delete(jsonpath);
                                }
                                if (File.Exists(imgpath))
                                {
                                    File.Delete(imgpath);
                                }
                                #endregion
                            }
                            catch (Exception ex)
                            {
                                // 文件被占用等删除失败时，提示并保留该项
                                string message = ex.Message;
                                Application.Current.Dispatcher.Invoke(new Action(() =>
                                {
                                    MessageBoxWindow.ShowBox("删除失败：" + message);
                                }));
                                // Skipping the removal keeps a failed item listed, even if some of
                                // its files were already deleted before the exception.
                                continue;
                            }
                            var removed = model;
                            // The item is removed from both lists on the UI thread, so a later
                            // search cannot bring it back.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                Msglist.Remove(removed);
                                allList.Remove(removed);
                            }));
                        }
                    }
                    // This runs after the whole loop, even when some deletions failed. The setter
                    // also sets IsOnChecking to false and leaves selection mode.
                    IsOnCheckingDelete = false;
                });
            }
        }


        /// <summary>
        /// 上传微课文件
        /// </summary>
        private void UploadCheckedMicroFiles()
        {
            if (!LoginUserModel.IsLogin)
            {//没有登录不能上传
                MessageBoxWindow.ShowBox("你还未登录,请先登录然后重试。");
                // Negating the flag sets it back to false through the setter, so the upload toggle
                // returns to off without starting anything.
                this.IsOnUploading = !this.IsOnUploading;
                return;
            }
            // The check is made on the UI thread against the displayed items, before anything is
            // queued.
            if ((from c in Msglist
                 where c.IsChecket
                 select c).Count() <= 0)
            {//没有选择微课
                MessageBoxWindow.ShowBox("没有选择可用于上传的微课");
                this.IsOnUploading = !this.IsOnUploading;
                return;
            }
            // Runs on a pool thread, so it reads a copy of Msglist taken here on the UI thread; a
            // refresh or search that clears the collection meanwhile does not change the copy.
            var list = Msglist.ToList();
            ThreadPool.QueueUserWorkItem((s) =>
            {
                MicroHandlers handlers = new MicroHandlers();
                // Every checked item in the copy is prepared and passed to UploadMicros2 in list
                // order with one shared handler.
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].IsChecket)
                    {
                        WkxItemClass model = list[i];
                        model.IsUploading = true;
                        model.IsChecket = true;
                        model.UploadState = 0;
                        handlers.UploadMicros2(model);
                    }
                }
                int checktCount = 0;
                // The loop polls once a second. It ends when no checked item has UploadState 1:
                // with two checked items at states 0 and 2, both counts are 2. If every item was
                // unchecked, both counts are 0 and the loop also ends.
                while (true)
                {//阻塞当前线程->直到所有选择微课都被上传为止
                    checktCount = 0;
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (list[i].IsChecket)
                        {
                            if (list[i].UploadState != 1)
                            { checktCount++; }
                        }
                    }
                    // Both counts are taken over the copy in separate passes, so an item
                    // unchecked between them shifts both sides. With three checked items where
                    // one is at state 1, the counts are 2 and 3, and the loop keeps waiting.
                    if (checktCount == (from p in list where p.IsChecket select p).Count())
                    {
                        // The flag is reset and selection mode is ended on the UI thread, since
                        // both setters raise binding notifications.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            this.IsOnUploading = !this.IsOnUploading;
                            IsOnChecking = false;
                        }));
                        break;
                    }
                    Thread.Sleep(1000);
                }
                // The static flag is set only after the wait loop ends.
                LocationInfoModel.HasNewUploadWkxFIles = true;
            });
        }



        /// <summary>
        /// 刷新下载后列表
        /// </summary>
        public void RefreshLocationList()
        {
            // The loading indicator is shown before the work is queued and hidden only after every
            // item has been added.
            MainWindowViewModel.Interaction.SetLoadingVisbility(true);
            ThreadPool.QueueUserWorkItem((d) =>
            {
                // Locking on Msglist makes overlapping refreshes run one after another, so a
                // second Clear waits until the first refresh has finished adding.
                lock (Msglist)
                {
                    // Both lists are cleared synchronously before the files are read, so the view
                    // shows an empty list while loading.
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        Msglist.Clear();
                        allList.Clear();
                    }));

                    var getfiles = LocationHandlers.Interaction.GetLocationWkxFilePaths();
                    // Newest CreateTime comes first; this order is kept in allList and so also in
                    // search results.
                    getfiles = getfiles.OrderByDescending(t => t.CreateTime).ToList();
                    List<LocationWkxModel> tempList = getfiles;
                    tempList.ForEach(c =>
                    {
                        // BackImageArr keeps the raw bytes and BackImage the decoded image: null
                        // bytes give no image, and bytes that fail to decode give the default
                        // image.
                        WkxItemClass model = new WkxItemClass()
                        {
                            TempFile = c.tempFiles,
                            Duration = c.Duration,
                            Subject = c.Subject,
                            SubjectCode = c.SubjectCode,
                            BackImageArr = c.BackImage,
                            BackImage = c.BackImage != null ? GetImageBrush(c.BackImage) : null,
                            ClassName = c.ClassName,
                            Title = c.Title,
                            Time = c.Time,
                            FilePath = c.FilePath,
                            CreateTime = c.CreateTime
                        };
                        // The user icon is copied only if someone is logged in at the time of the
                        // refresh.
                        if (LoginUserModel.IsLogin)
                        {
                            model.UserIco = c.UsreIco;
                        }
                        // Each item is added on the UI thread one at a time, so the list grows
                        // while the refresh runs.
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            Msglist.Add(model);
                            allList.Add(model);
                        }));
                    });
                    // getfiles and tempList are the same list object, so this empties both after
                    // the items have been copied.
                    getfiles.Clear();

                    MainWindowViewModel.Interaction.SetLoadingVisbility(false);
                }
            });
        }

        /// <summary>
        /// 搜索按钮点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SearchBtnClick(object sender, EventArgs e)
        {
            // The search box's current text is the filter; an empty box shows everything from the
            // last refresh again.
            SerachMsgList((sender as SearchTextBox).Text);
        }

        /// <summary>
        /// 刷新按钮按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Refresh_Click(object sender, EventArgs e)
        {
            // A manual refresh rereads the files and drops any active search filter, because both
            // lists are rebuilt.
            RefreshLocationList();
        }

        /// <summary>
        /// 查找列表
        /// </summary>
        /// <param name="text"></param>
        public void SerachMsgList(string text)
        {
            if (Msglist == null)
                return;
            // Filters the full list of the last refresh, so an empty text shows every item again.
            // Contains is case-sensitive; an item without a Title never matches.
            List<WkxItemClass> t = allList.Where(c => c.Title != null && c.Title.Contains(text)).ToList();
            // The existing collection is refilled rather than replaced, so bindings stay attached;
            // checks survive because they live on the items themselves.
            Msglist.Clear();
            t.ForEach(c => Msglist.Add(c));
        }

        /// <summary>
        /// 获取微课图片
        /// </summary>
        /// <param name="fileBytes"></param>
        /// <returns></returns>
        private BitmapImage GetImageBrush(byte[] fileBytes)
        {
            try
            {
                // Decoding is left to ConverHelper; any exception it throws leads to the fallback
                // below.
                return ConverHelper.ToBitmapImage(fileBytes);
            }
            catch
            {
                // Any decode failure falls back to the bundled default background instead of
                // leaving the item without an image.
                // Frozen like the decoded image, since it is created on the refresh's pool thread
                // and bound on the UI thread.
                var image = new BitmapImage(new Uri("pack://application:,,,/Images/Image/testback.png"));
                image.Freeze();
                return image;
            }
        }



        #region 实现INotifyPropertyChanged接口

        /// <summary>
        /// 属性改变相应方法
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The check skips raising the event when there are no subscribers.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        /// <summary>
        /// 编辑按钮按下时触发
        /// </summary>
        public event EventHandler<MicroItemEventArgs> OnEditButtonClick;
    }
}
