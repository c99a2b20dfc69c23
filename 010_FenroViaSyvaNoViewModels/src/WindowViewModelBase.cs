/*
 * Gives window view models property-change notification and event handlers for closing, dragging
 * and double-clicking a window. The close and drag handlers accept either the window itself or any
 * element inside it as sender, resolve the element case with Window.GetWindow, and do nothing when
 * no window is found. The double-click handler is empty here, for derived view models to override.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace FenroVia.SyvaNo.ViewModels
{
    using System.ComponentModel;

    /// <summary>
    /// 窗体模型基类
    /// </summary>
    public class WindowViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// 基于INotifyPropertyChanged的属性通知模型
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性通知方法
        /// </summary>
        /// <param name="propertyName">属性名</param>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        public virtual void Close_Click(object sender, RoutedEventArgs e)
        {
            var targetWindow = sender as Window;
            if (targetWindow != null)
            {
                try
                {
                    // Setting DialogResult closes a window opened with ShowDialog and makes that
                    // call return false; on a window shown modelessly it throws, and the catch
                    // closes the window instead.
                    targetWindow.DialogResult = false;
                }
                catch
                {
                    targetWindow.Close();
                }
            }
            else
            {
                targetWindow = Window.GetWindow(sender as DependencyObject);
                if (targetWindow != null)
                {
                    try
                    {
                        targetWindow.DialogResult = false;
                    }
                    catch
                    {
                        targetWindow.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 拖动窗体
        /// </summary>
        public virtual void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            var targetWindow = sender as Window;
            if (targetWindow != null)
            {
                // DragMove moves the window with the mouse for as long as the left button stays
                // down.
                targetWindow.DragMove();
            }
            else
            {
                targetWindow = Window.GetWindow(sender as DependencyObject);
                if (targetWindow != null)
                {
                    targetWindow.DragMove();
                }
            }
        }

        /// <summary>
        /// 双击窗体
        /// </summary>
        public virtual void Window_DoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        int i = 0;
    }
}
