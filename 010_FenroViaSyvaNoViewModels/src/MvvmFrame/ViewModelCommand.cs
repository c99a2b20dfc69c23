/*
 * Wraps a delegate as a WPF ICommand: Execute passes the command parameter to ViewModelAction, and
 * CanExecute asks CanAction, treating a missing predicate as always executable. Handlers of
 * CanExecuteChanged are forwarded to CommandManager.RequerySuggested, so WPF re-queries CanExecute
 * on its own input events instead of on an explicit raise.
 */
#region

using System;
using System.Diagnostics;
using System.Windows.Input;

#endregion

namespace FenroVia.SyvaNo.ViewModels.MvvmFrame
{
    /// <summary>
    /// Command基礎類,關聯command到方法
    /// </summary>
    public class ViewModelCommand : ICommand
    {
        private Action<object> action;
        private Func<object, bool> canAction;

        #region 获得或设置Click Event处理方法
        public Action<object> ViewModelAction
        {
            get { return action; }
            set { action = value; }
        }
        #endregion
        #region 获得或设置用于判断是否可点击等的方法

        public Func<object, bool> CanAction
        {
            get { return canAction; }
            set { canAction = value; }
        }
        #endregion


        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="act">事件处理方法</param>
        public ViewModelCommand(Action<object> act)
        {

            this.action = act;
        }

        public ViewModelCommand(Action<object> act, Func<object, bool> canAct)
        {
            if (act == null) throw new ArgumentNullException("");
            this.action = act;
            this.canAction = canAct;
        }

        #region implement ICommand method

        [DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            return this.canAction == null ? true : this.canAction(parameter);
        }

        public void Execute(object parameter)
        {
            this.ViewModelAction(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Forwarding depends on canAction at the moment of subscription: handlers added
                // while it is null are never attached, even if CanAction is assigned later, and a
                // remove detaches only when canAction is set at that time.
                if (this.canAction != null)
                    CommandManager.RequerySuggested += value;
            }
            remove
            {
                if (this.canAction != null)
                    CommandManager.RequerySuggested -= value;
            }

        }

        #endregion
    }
}
