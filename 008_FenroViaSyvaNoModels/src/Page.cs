/*
 * Plain data for one lesson page: size, index, orientation, type, background and thumbnail
 * references as strings, and the list of Command strokes drawn on it.
 */
using System.Collections.Generic;
using FenroVia.MicroFile.Structure;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 微课的一页
    /// </summary>
    public class Page
    {
        public string background { get; set; }
        public List<Command> commands { get; set; }
        public int height { get; set; }
        public int width { get; set; }
        public int index { get; set; }
        public int orientation { get; set; }
        public string thumb { get; set; }
        public int type { get; set; }
    }
}
