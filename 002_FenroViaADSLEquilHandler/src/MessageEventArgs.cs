/*
 * Event payload of an integer code and message, settable only within this assembly.
 */
using System;

namespace FenroVia.ADSL.EquilHandler
{
    public sealed class MessageEventArgs : EventArgs
    {
        public int Code { get; internal set; }
        public string Message { get; internal set; }
    }
}
