/*
 * One micro-lesson item, used in the local, uploaded and assigned lists. Only UploadState,
 * UploadProgress, IsUploading, IsChecket, IsLoadingThumb, BackImage and Title raise
 * PropertyChanged, through Set. The remaining members are plain auto-properties, so changing them
 * after binding does not refresh the view. CancelUpload holds the action that cancels this item's
 * upload and is null until one is assigned.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 微课列表项（本地、已上传、已布置）
    /// </summary>
    public class WkxItemClass : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing fields for the notifying properties. Each is written only through its property's
        /// setter and Set, so every change reaches bindings.
        /// </summary>
        private int uploadState;
        private int uploadProgress;
        private bool isUploading;
        private bool isChecket;
        private bool isLoadingThumb;
        private ImageSource backImage;
        private string title;

        /// <summary>
        /// Stores the value and raises PropertyChanged with the name of the calling property, which
        /// CallerMemberName fills in: from Title's setter it is "Title". It raises even when the
        /// value is unchanged.
        /// </summary>
        private void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            field = value;
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 上传状态（WkxItemUploadState）
        /// </summary>
        public int UploadState { get { return uploadState; } set { Set(ref uploadState, value); } }
        /// <summary>
        /// 上传进度
        /// </summary>
        public int UploadProgress { get { return uploadProgress; } set { Set(ref uploadProgress, value); } }
        public bool IsUploading { get { return isUploading; } set { Set(ref isUploading, value); } }
        public bool IsChecket { get { return isChecket; } set { Set(ref isChecket, value); } }
        public bool IsLoadingThumb { get { return isLoadingThumb; } set { Set(ref isLoadingThumb, value); } }
        /// <summary>
        /// 缩略图
        /// </summary>
        public ImageSource BackImage { get { return backImage; } set { Set(ref backImage, value); } }
        public string Title { get { return title; } set { Set(ref title, value); } }
        /// <summary>
        /// 取消上传
        /// </summary>
        public Action CancelUpload { get; set; }
        public string FilePath { get; set; }
        public byte[] BackImageArr { get; set; }
        public string Duration { get; set; }
        public string Subject { get; set; }
        public string SubjectCode { get; set; }
        public string ClassName { get; set; }
        public DateTime CreateTime { get; set; }
        public string Id { get; set; }
        public bool IsEdit { get; set; }
        public TempFilesModel TempFile { get; set; }
        public string ThumbUrl { get; set; }
        /// <summary>
        /// 时长（mm:ss）
        /// </summary>
        public string Time { get; set; }
        public ImageSource UserIco { get; set; }
        public string WkxUrl { get; set; }
    }
}
