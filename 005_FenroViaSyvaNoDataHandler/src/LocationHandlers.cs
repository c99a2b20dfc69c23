/*
 * Lists the local micro-lesson (.wkx) files as display models. Each file has a cache of two
 * sidecar files with the same base name: a .json file holding the model and a .png file holding
 * the thumbnail. When the .json sidecar exists, the model is read from the cache. When it does
 * not, the package is unpacked through WkxFilesHelper and both sidecars are written so the next
 * scan can use them. A failure on one file skips only that file. The single instance is the static
 * Interaction field.
 */
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;
using System;
using System.Collections.Generic;
using System.IO;

namespace FenroVia.SyvaNo.DataHandler
{
    /// <summary>
    ///  微课本地文件处理类
    /// </summary>
    public class LocationHandlers
    {
        /// <summary>
        /// The constructor is private, so the static Interaction field at the end of the class is
        /// the only instance.
        /// </summary>
        private LocationHandlers() { }

        /// <summary>
        /// 获取本地微课文件夹中微课文件的Path集合
        /// </summary>
        /// <returns>本地文件Path集合</returns>
        public List<LocationWkxModel> GetLocationWkxFilePaths()
        {
            List<LocationWkxModel> wkxItemList = new List<LocationWkxModel>();
            // A missing folder yields an empty list rather than an exception.
            if (Directory.Exists(LocationInfoModel.LocationWkxPath))
            {
                string[] wkxFiles = Directory.GetFiles(LocationInfoModel.LocationWkxPath, "*.wkx");
                foreach (var filePath in wkxFiles)
                {
                    try
                    {
                        LocationWkxModel wkxItem = null;
                        // The sidecar names reuse the package's base name, e.g. lesson.wkx gives
                        // lesson.json and lesson.png. The folder path is joined by plain
                        // concatenation, so it must end with a directory separator.
                        string infoPath = LocationInfoModel.LocationWkxPath + System.IO.Path.GetFileNameWithoutExtension(filePath) + ".json";
                        string imagePath = LocationInfoModel.LocationWkxPath + System.IO.Path.GetFileNameWithoutExtension(filePath) + ".png";

                        // In the cached branch the .wkx package itself is never opened; only the
                        // sidecars are read.
                        if (File.Exists(infoPath))
                        {
                            string fileText = File.ReadAllText(infoPath);
                            wkxItem = JsonHelper.JsonSerializer<LocationWkxModel>(fileText);
                            // While a user is logged in, their current icon replaces whatever icon
                            // the cached JSON held.
                            if (LoginUserModel.IsLogin)
                            {
                                wkxItem.UsreIco = LoginUserModel.User.UserIcon;
                            }
                            if (File.Exists(imagePath))
                            {
                                wkxItem.BackImage = File.ReadAllBytes(imagePath);
                            }
                        }
                        else
                        {
                            // On first sight of a file the package is parsed and both sidecars are
                            // written. If writing the image throws, the catch skips the file on
                            // this scan, but the .json already written sends later scans to the
                            // cached branch.
                            wkxItem = GetOneWkxModel(filePath);
                            string json = JsonHelper.JsonSerializer<LocationWkxModel>(wkxItem);
                            File.WriteAllText(infoPath, json);
                            System.IO.File.WriteAllBytes(imagePath, wkxItem.BackImage);
                        }
                        wkxItemList.Add(wkxItem);
                    }
                    catch
                    {
                        // Any exception from bad JSON, an unreadable package or file IO drops only
                        // this file from the returned list.
                        continue;
                    }
                }
            }
            return wkxItemList;
        }

        public LocationWkxModel GetOneWkxModel(string filePath)
        {
            // Unpacks the package into temporary files. Its Property text is course JSON, and the
            // title, grade, subject, duration and date fields are copied from it.
            TempFilesModel tempFiles = WkxFilesHelper.InitTempFiles(filePath);
            var property = JsonHelper.JsonSerializer<MicroFile.Structure.PropertyModel>(tempFiles.Property);
            var wkxItem = new LocationWkxModel()
            {
                BackImage = tempFiles.Mthumbs,
                ClassName = property.course.gradeName,
                Subject = property.course.subjectName,
                SubjectCode = property.course.subjectCode,
                Title = property.course.title,
                Time = GetTimeString(property.course.duration),
                FilePath = filePath,
                Duration = property.course.duration.ToString() ,
                tempFiles = tempFiles
            };

            DateTime dateTemp;
            // A missing or unparseable createDate leaves CreateTime at its default value.
            if (DateTime.TryParse(property.course.createDate, out dateTemp))
            {
                wkxItem.CreateTime = dateTemp;
            }

            if (LoginUserModel.IsLogin)
            {
                wkxItem.UsreIco = LoginUserModel.User.UserIcon;
            }
            return wkxItem;
        }

        private string GetTimeString(int time)
        {
            // The input is in milliseconds, and integer division truncates. For example, 125999 ms
            // gives 125 s, which is 2 minutes and 5 seconds, shown as "02:05". From 100 minutes
            // (6,000,000 ms) upward, three minute digits are used, e.g. "100:00".
            time /= 1000;
            int minute = time / 60;
            int second = time % 60;
            return String.Format((minute >= 100 ? "{0:d3}:{1:d2}" : "{0:d2}:{1:d2}"), minute, second);
        }


        public static readonly LocationHandlers Interaction = new LocationHandlers();
    }
}
