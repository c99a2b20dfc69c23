/*
 * Code-behind for the LocalWKXItem user control; it only loads its XAML and holds no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
namespace FenroVia.SyvaNo.Views.Views.LocalMicro
{
    /// <summary>
    /// LocalWKXItem.xaml 的交互逻辑
    /// </summary>
    public partial class LocalWKXItem : UserControl
    {
        public LocalWKXItem()
        {
            InitializeComponent();
        }
    }
}
