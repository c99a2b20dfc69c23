/*
 * Holds an integer id paired with one text item; data only, no behavior.
 */
namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 编号与名称
    /// </summary>
    public class IdModel
    {
        public int Id { get; set; }
        public string Item { get; set; }
    }
}
