/*
 * Base for WPF view models: it raises PropertyChanged through SetProperty, builds the Loaded and
 * Unloaded commands during construction, and lets a view plug in message and yes/no dialogs as
 * delegates. A view binds LoadedCommand with its control as the parameter, and that control is
 * stored in UserControl. Derived classes fill the empty virtual hooks for loading and refreshing
 * data. InitDataAsync runs InitData on a pool thread and raises InitDataComplete from that same
 * thread when it ends. Setting IsBusy switches AsyncWorkVisibility, and it is that property, not
 * IsBusy, which notifies the view.
 */
#region

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Reflection;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Remoting.Messaging;

#endregion

namespace FenroVia.SyvaNo.ViewModels.MvvmFrame
{
    /// <summary>
    /// Because it derives from DependencyObject, each instance belongs to the thread that creates
    /// it, while change notification goes through INotifyPropertyChanged rather than dependency
    /// properties.
    /// </summary>
    public class ViewModelBase : DependencyObject, INotifyPropertyChanged
    {
        protected int _menuId;
        protected bool isInit = false;

        public ViewModelBase()
        {
            // Init calls the virtual InitCommand, so a derived override runs before the derived
            // constructor body; it can read field initializers but nothing that body assigns.
            this.Init();
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region 属性

        /// <summary>
        /// 子菜单id号
        /// </summary>
        public int MenuId
        {
            get { return _menuId; }
            // Assigning MenuId only stores the value; no PropertyChanged is raised.
            set
            {
                _menuId = value;

            }
        }

        #endregion

        /// <summary>
        /// 加载MenuId对应菜单数据(UserControl.Load后执行)
        /// </summary>
        protected virtual void LoadData() { }

        /// <summary>
        /// 初始化控件(InitializeComponent方法执行后执行)
        /// </summary>
        protected virtual void InitControl() { }

        /// <summary>
        /// 重新刷新数据(弹出页面关闭，再次打开执行)
        /// </summary>
        public virtual void Refresh() { }

        #region 返回值，保存类变量SetProperty


        /// <summary>
        /// Strips the four-character accessor prefix, e.g. "set_IsBusy" becomes "IsBusy"; any other
        /// method name throws.
        /// </summary>
        private static string GetProperyName(string methodName)
        {
            if (methodName.StartsWith("get_") || methodName.StartsWith("set_") || methodName.StartsWith("put_"))
            {
                return methodName.Substring("get_".Length);
            }
            else throw new Exception(methodName + " not a method of Property");
        }

        /// <summary>
        /// Returns false and raises nothing when the values are equal; otherwise stores the value
        /// and raises PropertyChanged under the name of the calling property, which the compiler
        /// passes in as propertyName.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (object.Equals(storage, value))
            { return false; }

            storage = value;
            this.OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// With isCheckEquals false the value is stored and PropertyChanged raised even when it
        /// equals the old one, so the method then always returns true.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, bool isCheckEquals, [CallerMemberName] string propertyName = null)
        {

            if (isCheckEquals)
                if (object.Equals(storage, value))
                { return false; }

            storage = value;

            this.OnPropertyChanged(propertyName);

            return true;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the event to a local before the null check keeps a handler removed on
            // another thread, between the check and the call, from leaving a null delegate to
            // invoke.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region ICommand

        private void Init()
        {
            this.InitCommand();
        }

        /// <summary>
        /// 初始化ICommand
        /// </summary>
        protected virtual void InitCommand()
        {
            // Both commands use the one-argument constructor, so CanExecute is always true; the
            // lambdas call the virtual Execute methods, so overriding LoadedExecute changes
            // behaviour without rebuilding the command, while an InitCommand override must call
            // the base to keep them.
            this.LoadedCommand = new ViewModelCommand(
            param => this.LoadedExecute(param)
            );

            this.UnloadedCommand = new ViewModelCommand(
            param => this.UnloadedExecute(param)
            );
         

        }



        private ICommand helpCommand;
        /// <summary>
        /// 帮助Click Command
        /// </summary>
        public ICommand HelpClickCommand
        {
            get { return helpCommand; }
            private set { helpCommand = value; }

        }




        private ICommand loadedCommand;
        /// <summary>
        /// UserCtrl 载入事件command
        /// </summary>
        public ICommand LoadedCommand
        {
            get { return loadedCommand; }
            private set { loadedCommand = value; }
        }

        private ICommand unloadedCommand;
        /// <summary>
        /// UserCtrl 卸载事件command
        /// </summary>
        public ICommand UnloadedCommand
        {
            get { return unloadedCommand; }
            private set { unloadedCommand = value; }
        }

       

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="parameter"></param>
        protected virtual void LoadedExecute(object parameter)
        {
            // Only a UIElement parameter replaces UserControl; null or any other type leaves the
            // earlier value in place, and an override keeps this only by calling the base.
            if (parameter != null && parameter is UIElement)
            {
                UserControl = parameter as UIElement;
            }

        }

        /// <summary>
        /// 卸载事件
        /// </summary>
        /// <param name="parameter"></param>
        protected virtual void UnloadedExecute(object parameter)
        { }
        #endregion

        #region 对话框显示

        private Action<string> showMessageAction;
        public Action<string> ShowMessageAction
        {
            get
            {
                return showMessageAction;
            }
            set
            {
                showMessageAction = value;
            }
        }

        /// <summary>
        /// Nothing is shown until the view assigns ShowMessageAction; messages sent earlier are
        /// dropped.
        /// </summary>
        public void ShowMessage(string msg)
        {
            if (this.ShowMessageAction != null)
                this.ShowMessageAction(msg);
        }


        private Action<string, Action<bool>> showYesNoBoxAction;
        public Action<string, Action<bool>> ShowYesNoBoxAction
        {
            get
            {
                return showYesNoBoxAction;
            }
            set
            {
                showYesNoBoxAction = value;
            }
        }

        /// <summary>
        /// The view's delegate decides when to call the callback with the answer; if no delegate is
        /// set, the callback is never called.
        /// </summary>
        public void ShowYesNoBox(string msg, Action<bool> callback)
        {
            if (this.ShowYesNoBoxAction != null)
                this.ShowYesNoBoxAction(msg, callback);
        }
        #endregion

        #region 独立线程中加载数据

        protected void InitDataAsync()
        {
            var callback = new Action(this.InitData);
            //异步开启数据加载线程
            Action task2 = new Action(this.InitData);
            // BeginInvoke runs InitData on a thread-pool thread, so InitData must not touch UI
            // objects directly. The callback delegate goes in as AsyncState only; OnInitDataComplete
            // calls EndInvoke, which rethrows an exception from InitData.
            task2.BeginInvoke(new AsyncCallback(OnInitDataComplete), callback);
            
                
            
        }


        /// <summary>
        /// When started by InitDataAsync this runs on a pool thread; the default is empty, so
        /// InitDataComplete is still raised.
        /// </summary>
        protected virtual void InitData() { }

        /// <summary>
        /// Runs on the pool thread, so InitDataComplete handlers have to marshal to the dispatcher
        /// before updating the UI. An exception from InitData is rethrown here by EndInvoke, and
        /// InitDataComplete is then not raised.
        /// </summary>
        private void OnInitDataComplete(IAsyncResult ir)
        {
            ((Action)((AsyncResult)ir).AsyncDelegate).EndInvoke(ir);
            if (InitDataComplete != null)
            {
                InitDataComplete(ir);
            }
        }

       
        #endregion

        #region UserControl 获得或设置载入的UserControl
        private UIElement userControl;
        public UIElement UserControl
        {
            get { return userControl; }
            set { userControl = value; }
        }
        #endregion

        #region 初始化数据加载完成事件
        /// <summary>
        /// Handlers receive the IAsyncResult, whose AsyncState is the Action passed as callback in
        /// InitDataAsync, and they run on the pool thread.
        /// </summary>
        public event InitDataCompleteEvent InitDataComplete;
        #endregion


        #region 画面忙碌标识


        private bool _isBusy;
        public bool IsBusy
        {
            get { return _isBusy; }
            // IsBusy raises no PropertyChanged itself; a view watches AsyncWorkVisibility, which
            // flips between Visible and Collapsed and notifies only when it changes, on whatever
            // thread set IsBusy.
            set
            {
                _isBusy = value;
                if (_isBusy)
                {
                    this.AsyncWorkVisibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.AsyncWorkVisibility = System.Windows.Visibility.Collapsed;
                }

            }

        }

        /// <summary>
        /// Starts Collapsed, matching the default false of _isBusy.
        /// </summary>
        private System.Windows.Visibility _asyncWorkVisibility = System.Windows.Visibility.Collapsed;
        /// <summary>
        /// 后台处理显示
        /// </summary>
        public System.Windows.Visibility AsyncWorkVisibility
        {
            get { return _asyncWorkVisibility; }
            set
            {
                SetProperty<Visibility>(ref _asyncWorkVisibility, value);
            }
        }

        private string _asyncWorkMessage=string.Empty;
        /// <summary>
        /// 后台处理消息
        /// </summary>
        public string AsyncWorkMessage
        {
            get { return _asyncWorkMessage; }
            set
            {
                // CallerMemberName supplies "AsyncWorkMessage" as the event name; assigning the
                // same text raises nothing.
                SetProperty<string>(ref _asyncWorkMessage, value);
            }
        }
        #endregion


    }
}
