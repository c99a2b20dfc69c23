// Stand-in for the paid Aspose.Slides library (not available here): only the members that
// FenroVia.SyvaNo.Helpers.PPTHelper calls. No licence key is valid for it, so SetLicense refuses
// every key, as a refused licence does, and no presentation is ever read.
using System;
using System.IO;

namespace Aspose.Slides
{
    /// <summary>
    /// Stand-in licence: every key is refused.
    /// </summary>
    public class License
    {
        /// <summary>
        /// Refuses the given licence key.
        /// </summary>
        /// <param name="stream">licence key</param>
        public void SetLicense(Stream stream)
        {
            throw new InvalidOperationException("The license is not valid: the Aspose.Slides stand-in accepts no licence.");
        }
    }
}
