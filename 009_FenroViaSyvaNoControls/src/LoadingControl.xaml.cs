/*
 * Code-behind for a user control whose only logic is loading its XAML-defined content on
 * construction.
 */
using System.Windows.Controls;
using System.Windows.Markup;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// LoadingControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoadingControl : UserControl
    {
        public LoadingControl()
        {
            this.InitializeComponent();
        }
    }
}
