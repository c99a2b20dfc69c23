using System;

namespace FenroVia.SyvaNo.IViewModels
{
    /// <summary>
    /// Public fields with no defaults: MicroId stays 0 and Modelobj null unless the raiser sets
    /// them.
    /// </summary>
    public class MicroItemEventArgs : EventArgs
    {
        /// <summary>
        /// 微课ID
        /// </summary>
        public int MicroId;
        /// <summary>
        /// Model
        /// </summary>
        public object Modelobj;
    }
}
