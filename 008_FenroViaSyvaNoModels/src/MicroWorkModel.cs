/*
 * Plain data for one student row: name, a record item, completion state, completion time and
 * comment. IsComplete is nullable, so it can be true, false or unset.
 */
using System;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 布置的微课中一个学生的完成情况
    /// </summary>
    public class MicroWorkModel
    {
        public string Name { get; set; }
        public MicroInfo.DetailMicro.RecordListItem RecordItem { get; set; }
        public bool? IsComplete { get; set; }
        public DateTime CompleteTime { get; set; }
        public bool HasComment { get; set; }
        public string Comment { get; set; }
    }
}
