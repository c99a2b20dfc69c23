/*
 * Holds one image option for binding. Only Thumb raises PropertyChanged, so a bound view sees
 * later changes to Thumb but not to Image, Index or Name.
 */
using System.ComponentModel;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 图片选项（封面、页面背景、页面缩略图）
    /// </summary>
    public class ImageModel : INotifyPropertyChanged
    {
        private string thumb;
        public event PropertyChangedEventHandler PropertyChanged;

        public string Image { get; set; }
        public int Index { get; set; }
        public string Name { get; set; }
        public string Thumb
        {
            get { return thumb; }
            set
            {
                // The event fires on every set, even when the value is unchanged.
                thumb = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Thumb"));
            }
        }
    }
}
