/*
 * Holds the state of one selected picture in an upload view: an image path, its selection order
 * and a checked flag. Only IsChecked raises PropertyChanged, so a bound view follows that flag but
 * not Image or Index.
 */
using System;
using System.ComponentModel;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 上传文件渲染器的属性模块，主要用于针对【已选图片】的视图
    /// </summary>
    public class FilesModel : INotifyPropertyChanged
    {
        #region 新增属性
        /// <summary>
        /// 图标 20150323
        /// </summary>
        private string image;
        /// <summary>
        /// 选择排名 20150323
        /// </summary>
        private int index;
        /// <summary>
        /// 是否选中 20150323
        /// </summary>
        private bool isChecked;
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and this check keeps the call from throwing.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// 图标路径 20150324
        /// </summary>
        public string Image
        {
            get { return image; }
            set { image = value; }
        }
        /// <summary>
        /// 选择排名
        /// </summary>
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        /// <summary>
        /// 是否已选中
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            // The field is stored before the event fires, so handlers read the new value; the
            // event fires on every set, even when the value is unchanged.
            set { isChecked = value; OnPropertyChanged("IsChecked"); }
        }
        #endregion
    }
}
