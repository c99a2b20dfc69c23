/*
 * Pairs a Command with the index of the page it belongs to, for undo.
 */
using FenroVia.MicroFile.Structure;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 撤销记录
    /// </summary>
    public class RevokeModel
    {
        public int PageIndex { get; set; }
        public Command Command { get; set; }
    }
}
