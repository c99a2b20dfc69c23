using System.Windows;

namespace FenroVia.ADSL.EquilHandler
{
    /// <summary>
    /// 手动校准窗口：先提示点击上侧起点，再提示点击下侧终点，最后询问是否保存。
    /// </summary>
    public partial class CalirationWindow : Window, ICalibration
    {
        /// <summary>
        /// 初始化类<seealso cref="CalirationWindow"/>，提示点击起点
        /// </summary>
        public CalirationWindow()
        {
            InitializeComponent();
            SetPoint(RegionPoints.StartPoint);
        }

        /// <summary>
        /// 提示用户点击校准点：StartPoint 为上侧起点（重新开始），EndPoint 为下侧终点
        /// </summary>
        public void SetPoint(RegionPoints point)
        {
            bool isStart = point == RegionPoints.StartPoint;
            tbkTip.Text = isStart
                ? "第一步：请用智能笔点击书写区域的左上角（起点）。"
                : "第二步：请用智能笔点击书写区域的右下角（终点）。";
            elpStart.Visibility = isStart ? Visibility.Visible : Visibility.Hidden;
            elpEnd.Visibility = isStart ? Visibility.Hidden : Visibility.Visible;
        }

        /// <summary>
        /// 询问是否保存两次点击；保存时关闭窗口并返回 true，否则返回 false（重新校准）
        /// </summary>
        public bool Save()
        {
            bool isSave = MessageBox.Show(this, "已取得起点和终点，是否保存本次校准？", Title,
                MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
            if (isSave)
            {
                Close();
            }
            return isSave;
        }
    }
}
