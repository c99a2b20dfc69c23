/*
 * WkxItemClass.UploadState stores these as ints, so its default 0 reads as UploadSuccess.
 */
namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 微课上传状态
    /// </summary>
    public enum WkxItemUploadState
    {
        UploadSuccess = 0,
        Uploading = 1,
        UploadError = 2
    }
}
