/*
 * Renders every slide of a presentation file to a PNG image, either as in-memory streams or as
 * files in a folder. Both overloads apply the library license only while the static license field
 * is still null, then read the whole file into memory and take each slide's thumbnail in slide
 * order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Aspose.Slides;

namespace FenroVia.SyvaNo.Helpers
{
    public class PPTHelper
    {
        const string Key = "TElDRU5TRV9QTEFDRUhPTERFUg==";
        /// <summary>
        /// Built from the decoded Key and read by SetLicense the first time either overload runs.
        /// </summary>
        static Stream LStream = new MemoryStream(Convert.FromBase64String(Key));
        static string LastPPTFilePath = "";
        static License license = null;

        public static List<Stream> GetPPTPages(string pptFilePath)
        {
            List<Stream> lstImg = new List<Stream>();
            if (license == null)
            {
                license = new License();
                license.SetLicense(LStream);
            }

            using (Stream pptFile = new MemoryStream(File.ReadAllBytes(pptFilePath)))
            {
                Presentation pres = new Presentation(pptFile);
                foreach (ISlide sld in pres.Slides)
                {
                    // Scale factors of 1 keep the thumbnail at the slide's own size.
                    using (var img = sld.GetThumbnail(1f, 1f))
                    {
                        Stream s = new MemoryStream();
                        img.Save(s, System.Drawing.Imaging.ImageFormat.Png);
                        // Rewound so the caller can read the PNG from the start; the caller owns
                        // each returned stream.
                        s.Position = 0;
                        lstImg.Add(s);
                    }
                }
            }
            return lstImg;
        }

        public static List<string> GetPPTPages(string pptFilePath, string savePath)
        {
            List<string> lstImg = new List<string>();
            try
            {
                if (license == null)
                {
                    license = new License();
                    license.SetLicense(LStream);
                }
                using (Stream pptFile = new MemoryStream(File.ReadAllBytes(pptFilePath)))
                {
                    Presentation pres = new Presentation(pptFile);
                    foreach (ISlide sld in pres.Slides)
                    {
                        using (var img = sld.GetThumbnail(1f, 1f))
                        {
                            // savePath is joined by plain concatenation, so it needs a trailing
                            // separator; the random name's extension is dropped before ".png" is
                            // added.
                            var fileName = savePath + Path.GetRandomFileName().Split('.')[0] + ".png";
                            img.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                            lstImg.Add(fileName);
                        }
                    }
                }
            }
            catch { }
            return lstImg;
        }

    }
}
