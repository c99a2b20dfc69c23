// Stand-in for the paid Aspose.Slides library (not available here): only the members that
// FenroVia.SyvaNo.Helpers.PPTHelper calls.
using System.Drawing;

namespace Aspose.Slides
{
    /// <summary>
    /// One slide of a presentation.
    /// </summary>
    public interface ISlide
    {
        /// <summary>
        /// Renders the slide as an image at the given scale.
        /// </summary>
        Bitmap GetThumbnail(float scaleX, float scaleY);
    }
}
