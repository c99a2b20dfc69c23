/*
 * Writes a lesson folder with main.json, property.json, an empty subtitle.json, a thumbnail and
 * one resource image. It zips that folder into a .wkx, using the course's MD5code as the password.
 * The test then checks that WkxFilesHelper.InitTempFiles gives the same property data and
 * thumbnail whether it opens the .wkx by path or from an in-memory stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FenroVia.MicroFile.Structure;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;
using Xunit;

namespace SyvaNo.Tests
{
    /// <summary>
    /// A .wkx written the way RecordingViewModel.SaveChecked writes it, read back by the program.
    /// </summary>
    public class WkxFileTests
    {
        /// <summary>
        /// Arbitrary bytes shared by the thumbnail and the page image, so the read-back can be
        /// compared byte for byte.
        /// </summary>
        private static readonly byte[] Thumb = { 137, 80, 78, 71, 1, 2, 3 };

        /// <summary>
        /// Returns the .wkx path and hands back the PropertyModel it wrote. The .wkx sits beside
        /// the "lesson" folder inside a unique temp root.
        /// </summary>
        private static string SaveLesson(out PropertyModel property)
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // Paths are joined with backslashes, so the layout assumes Windows separators.
            string dir = root + "\\lesson";
            Directory.CreateDirectory(dir + "\\resources");
            var media = new Media
            {
                pages = new List<Page>
                {
                    new Page
                    {
                        // Both background and thumb name b1.png, which is written into the
                        // resources folder further down.
                        index = 0, width = 800, height = 600, background = "b1.png", thumb = "b1.png",
                        commands = new List<FenroVia.MicroFile.Structure.Command>
                        {
                            new FenroVia.MicroFile.Structure.Command
                            {
                                // The command spans 100 to 300, and its single point is stamped at
                                // time 100, its start.
                                start = 100, end = 300, Event = "Point",
                                eventArgs = new DetailEventArgs
                                {
                                    points = new List<PointStyle> { new PointStyle { cX = 10, cY = 20, pX = 9, pY = 19, EventType = 1, time = 100, penColor = "#FF000000", PenSize = 2, pageWidth = 800, pageHeight = 600 } },
                                    erasers = new List<PointStyle>()
                                }
                            }
                        }
                    }
                },
                timelines = new List<Timeline> { new Timeline { page = 0, index = 0, handle = "New", start = 0, end = 65000 } },
                resources = new List<Resource> { new Resource { file = "media_resources.mp3", id = 1, type = "Media" } },
                duration = 65000,
                version = "2.1"
            };
            // MD5code holds a newly created password, which later becomes the zip password.
            property = new PropertyModel
            {
                course = new CourseModel { title = "分数的意义", subjectName = "数学", duration = 65000, MD5code = Security.CreatePassword() },
                software = new SoftwareModel { version = "1.0" }
            };
            File.WriteAllText(dir + "\\main.json", JsonHelper.JsonSerializer<Media>(media));
            File.WriteAllText(dir + "\\property.json", JsonHelper.JsonSerializer<PropertyModel>(property));
            File.WriteAllText(dir + "\\subtitle.json", "");
            File.WriteAllBytes(dir + "\\mthumbs.png", Thumb);
            File.WriteAllBytes(dir + "\\resources\\b1.png", Thumb);
            string wkx = root + "\\lesson.wkx";
            // The whole lesson folder is zipped, with the course's MD5code as its password.
            ZipHelper.CreateZip(dir, wkx, property.course.MD5code);
            return wkx;
        }

        [Fact]
        public void ASavedLessonIsReadBackFromItsFileAndFromAStream()
        {
            PropertyModel property;
            string wkx = SaveLesson(out property);

            TempFilesModel fromFile = WkxFilesHelper.InitTempFiles(wkx);
            // The stream variant reads every byte into memory first, so both reads see identical
            // content.
            TempFilesModel fromStream = WkxFilesHelper.InitTempFiles(new MemoryStream(File.ReadAllBytes(wkx)));

            foreach (var files in new[] { fromFile, fromStream })
            {
                // The same helper that wrote property.json turns the Property text back into a
                // PropertyModel.
                var read = JsonHelper.JsonSerializer<PropertyModel>(files.Property);
                Assert.Equal("分数的意义", read.course.title);
                Assert.Equal(65000, read.course.duration);
                // Mthumbs must match the bytes that were written to mthumbs.png.
                Assert.Equal(Thumb, files.Mthumbs);
            }
        }
    }
}
