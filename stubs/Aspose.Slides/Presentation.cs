// Stand-in for the paid Aspose.Slides library (not available here): only the members that
// FenroVia.SyvaNo.Helpers.PPTHelper calls. It holds no presentation reader.
using System;
using System.Collections.Generic;
using System.IO;

namespace Aspose.Slides
{
    /// <summary>
    /// Stand-in presentation: the stand-in reads no presentation file.
    /// </summary>
    public class Presentation
    {
        /// <summary>
        /// Opens a presentation; the stand-in cannot read one.
        /// </summary>
        /// <param name="stream">presentation file</param>
        public Presentation(Stream stream)
        {
            throw new NotSupportedException("The Aspose.Slides stand-in reads no presentation.");
        }

        /// <summary>
        /// The slides of the presentation.
        /// </summary>
        public IList<ISlide> Slides { get; private set; }
    }
}
