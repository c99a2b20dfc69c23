/*
 * Declares the object graph that lesson content maps onto: a Media root with pages, timelines,
 * resources and subtitles, plus Timeline, Resource, Command and DetailEventArgs. Page and
 * PointStyle come from the Models namespace, hence the using.
 */
using System.Collections.Generic;
using FenroVia.SyvaNo.Models;

namespace FenroVia.MicroFile.Structure
{
    /// <summary>
    /// 微课内容（main.json）
    /// </summary>
    public class Media
    {
        public List<Page> pages { get; set; }
        public List<Timeline> timelines { get; set; }
        public List<Resource> resources { get; set; }
        public List<SubTitle> subTitles { get; set; }
        public string texture { get; set; }
        /// <summary>
        /// 时长（毫秒）
        /// </summary>
        public int duration { get; set; }
        public string version { get; set; }
        public string date { get; set; }
        public string audio { get; set; }
        public string ownerName { get; set; }
        public string ownerId { get; set; }
    }

    /// <summary>
    /// 页面index从start到end显示（handle："New"首次显示，"Flip"翻回）
    /// </summary>
    public class Timeline
    {
        public int page { get; set; }
        public string handle { get; set; }
        public int index { get; set; }
        public int start { get; set; }
        public int end { get; set; }
    }

    /// <summary>
    /// 资源文件
    /// </summary>
    public class Resource
    {
        public string file { get; set; }
        public int id { get; set; }
        /// <summary>
        /// "Media"或"Image"
        /// </summary>
        public string type { get; set; }
    }

    /// <summary>
    /// 字幕
    /// </summary>
    public class SubTitle
    {
    }

    /// <summary>
    /// 一笔（或一次擦除）
    /// </summary>
    public class Command
    {
        public int start { get; set; }
        public int end { get; set; }
        public string Event { get; set; }
        /// <summary>
        /// A Command holds a time span, an event name and, in eventArgs, the sampled points of the
        /// stroke plus any eraser points.
        /// </summary>
        public DetailEventArgs eventArgs { get; set; }
    }

    /// <summary>
    /// 一笔的点
    /// </summary>
    public class DetailEventArgs
    {
        public List<PointStyle> points { get; set; }
        /// <summary>
        /// points and erasers are separate lists of the same PointStyle type, so one command can
        /// carry both drawn and erased samples.
        /// </summary>
        public List<PointStyle> erasers { get; set; }
    }
}
