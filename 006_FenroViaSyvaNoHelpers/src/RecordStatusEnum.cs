/*
 * Recording states are numbered from 1, so the default value 0 matches none of them.
 */
namespace FenroVia.SyvaNo.Helpers
{
    public enum RecordStatusEnum
    {
        NoStart=1,
        Recording,
        Pause
    }
}
