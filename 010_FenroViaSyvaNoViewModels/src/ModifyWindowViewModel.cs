/*
 * Edits a lesson package's title and background image. The constructor loads the local record for
 * items that have no WkxUrl. SaveEdit_Click makes sure a .wkx file exists on disk, downloading
 * remote lessons into the temp folder and marking them IsEdit. It unzips that file into a folder
 * named after it, swaps in a compressed thumbnail of the chosen image, rewrites property.json with
 * the new title, and zips the folder back with a new password. Remote lessons are then deleted on
 * the server and uploaded again, while local ones get their sidecar .json and .png rewritten.
 */
using Microsoft.Win32;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FenroVia.MicroFile.Structure;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.ViewModels
{
    public class ModifyWindowViewModel : WindowViewModelBase
    {
        private WkxItemClass model = null;
        private string title;
        private ImageModel selectImage;
        private LocationWkxModel localModel = null;
        /// <summary>
        /// Nine built-in backgrounds, Index 0 to 8; the entry with Index 8 opens a file picker in
        /// CustomButton_Click instead of being used directly.
        /// </summary>
        private ObservableCollection<ImageModel> imageList = new ObservableCollection<ImageModel>()
        {
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/dili.jpg",Index=0},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/huaxue.jpg",Index=1},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/kexue.jpg",Index=2},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/lishi.jpg",Index=3},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/moren.jpg",Index=4},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/shuxue.jpg",Index=5},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/yingyu.jpg",Index=6},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/yuwen.jpg",Index=7},
           new ImageModel(){Image="pack://application:,,,/Images/backImageList/zidingyi.png",Index=8}
        };
        /// <summary>
        /// An empty WkxUrl marks the item as local. Its LocationWkxModel is loaded by FilePath and
        /// its temp files are copied onto the item. For remote items localModel stays null, and
        /// only the remote branch of SaveEdit_Click runs for them.
        /// </summary>
        public ModifyWindowViewModel(WkxItemClass wkxModel)
        {
            if (string.IsNullOrEmpty(wkxModel.WkxUrl))
            {
                localModel = LocationHandlers.Interaction.GetOneWkxModel(wkxModel.FilePath);
                wkxModel.TempFile = localModel.tempFiles;
            }
            model = wkxModel;
            Title = wkxModel.Title;
        }
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public ImageModel SelectImage
        {
            get { return selectImage; }
            set { selectImage = value; OnPropertyChanged("SelectImage"); }
        }
        public ObservableCollection<ImageModel> ImageList
        {
            get { return imageList; }
            set { imageList = value; }
        }

        /// <summary>
        /// 自定义背景图按钮点击绑定
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            // Only the Index 8 entry does anything here. A picked file becomes SelectImage with
            // Index -1, so it matches no list entry, and cancelling the dialog leaves SelectImage
            // as it was.
            var item = ((FrameworkElement)sender).DataContext as ImageModel;
            if (item.Index == 8)
            {
                OpenFileDialog openFileDialog1 = new OpenFileDialog();
                openFileDialog1.InitialDirectory = "C:\\";
                openFileDialog1.Filter = "jpg文件 (*.jpg)|*.jpg|All files (*.*)|*.*";
                openFileDialog1.FilterIndex = 1;
                openFileDialog1.RestoreDirectory = true;
                if (openFileDialog1.ShowDialog() == true)
                {
                    string filePath = openFileDialog1.FileName;
                    SelectImage = new ImageModel() { Image = filePath, Thumb = filePath, Index = -1, Name = "" };
                }
            }
        }

        /// <summary>
        /// 保存修改
        /// </summary>
        public void SaveEdit_Click(object sender, RoutedEventArgs e)
        {
            if (SelectImage == null)
            {
                MessageBoxWindow.ShowBox("请先选择背景图！");
                return;
            }
            if (string.IsNullOrWhiteSpace(Title))
            {
                MessageBoxWindow.ShowBox("标题不能为空！");
                return;
            }

            // With no file on disk, the lesson is downloaded and written under a name built from
            // DateTime.Now.Ticks, for example 638000000000000000.wkx. IsEdit then decides, further
            // down, whether the package is re-uploaded and the temp copy deleted.
            if (string.IsNullOrEmpty(model.FilePath) || !System.IO.File.Exists(model.FilePath))
            {
                var stream = HttpHelper.Interaction.GetStream(model.WkxUrl);
                model.IsEdit = true;

                var fileBytes = stream.ToArray();
                model.TempFile = WkxFilesHelper.InitTempFiles(stream);
                //模拟打开临时文件
                model.FilePath = LocationInfoModel.TempPath + DateTime.Now.Ticks.ToString() + ".wkx";
                if (!Directory.Exists(LocationInfoModel.TempPath))
                {
                    Directory.CreateDirectory(LocationInfoModel.TempPath);
                }
                File.WriteAllBytes(model.FilePath, fileBytes);
            }

            // The original bytes serve two purposes: they feed the in-memory unzip, because the
            // file itself is deleted next, and they restore a local file if the edit fails. The
            // previous image and title are kept for the rollback paths.
            var Time = File.ReadAllBytes(model.FilePath);
            var beforeImage = model.BackImage;
            var beTitle = model.Title;
            System.IO.MemoryStream newMemery = new System.IO.MemoryStream(Time);
            string storePath = "";
            try
            {
                if (!File.Exists(model.FilePath))
                {
                    MessageBoxWindow.ShowBox("修改失败！");
                    return;
                }
                File.Delete(model.FilePath);
                // The work folder sits beside the file and takes its name without the extension;
                // for example, C:\t\123.wkx gives C:\t\123. Any leftover folder is removed so the
                // unzip starts empty.
                storePath = Path.GetDirectoryName(model.FilePath) + "\\" + Path.GetFileNameWithoutExtension(model.FilePath);

                if (Directory.Exists(storePath))
                {
                    Directory.Delete(storePath, true);
                }
                if (!Directory.Exists(storePath))
                {
                    Directory.CreateDirectory(storePath);
                }

                if (ZipHelper.UnZip(newMemery, storePath))
                {
                    if (File.Exists(storePath + "\\mthumbs.png"))
                    {
                        File.Delete(storePath + "\\mthumbs.png");
                    }
                    // Stripping the pack prefix leaves an application-relative path for the
                    // built-in images; a picked file has no prefix and keeps its full path.
                    ImageHelper.CompressImageSize(SelectImage.Image.Replace("pack://application:,,,", ""), storePath + "\\mthumbs.png");
                    // The stored property JSON is parsed, its course title changed, and then
                    // serialized back, so the new title reaches both the item and the
                    // property.json written below.
                    var BeforeProperty = JsonHelper.JsonSerializer<PropertyModel>(model.TempFile.Property);
                    BeforeProperty.course.title = Title;
                    model.TempFile.Property = JsonHelper.JsonSerializer<PropertyModel>(BeforeProperty);
                    model.Title = Title;
                    // new Uri accepts both pack URIs and absolute file paths, so built-in and
                    // picked images both load here.
                    model.BackImage = new BitmapImage(new Uri(SelectImage.Image));
                    model.BackImageArr = File.ReadAllBytes(storePath + "\\mthumbs.png");
                    File.WriteAllText(storePath + "\\property.json", model.TempFile.Property);
                    ZipHelper.CreateZip(storePath, model.FilePath, Security.CreatePassword());
                    // For a server lesson, the upload happens only if the server delete succeeds.
                    // A refused delete restores the title and image, removes the temp copy, clears
                    // FilePath and closes the window.
                    if (model.IsEdit)
                    {
                        if (MicroHandlers.Delete(model.Id, LoginUserModel.User.id))
                        {
                            //上传文件
                            var handler = new MicroHandlers();
                            handler.UploadMicros2(model);
                        }
                        else
                        {
                            MessageBoxWindow.ShowBox("该微课已布置,不允许修改！");
                            model.BackImage = beforeImage;
                            model.Title = beTitle;
                            File.Delete(model.FilePath);
                            model.FilePath = "";
                            Close_Click(sender, e);
                            return;
                        }
                    }
                    else
                    {
                        // Local lessons keep a sidecar .json and .png named after the .wkx file in
                        // LocationWkxPath; both are rewritten with the new title and thumbnail.
                        string olocalJson = LocationInfoModel.LocationWkxPath + Path.GetFileNameWithoutExtension(model.FilePath) + ".json";
                        localModel.Title = Title;
                        string localJson = JsonHelper.JsonSerializer<LocationWkxModel>(localModel);
                        File.WriteAllText(olocalJson, localJson);
                        File.WriteAllBytes(LocationInfoModel.LocationWkxPath + Path.GetFileNameWithoutExtension(model.FilePath) + ".png", model.BackImageArr);
                    }
                    if (Directory.Exists(storePath))
                        Directory.Delete(storePath, true);

                    // Once the upload is done, the temp copy of a server lesson is removed.
                    if (model.IsEdit)
                        File.Delete(model.FilePath);

                    MessageBoxWindow.ShowBox("修改成功！");
                    Close_Click(sender, e);
                }
                else
                {
                    // A failed unzip restores the image, and for a local lesson rewrites the
                    // original bytes, because the file was already deleted above.
                    model.BackImage = beforeImage;
                    MessageBoxWindow.ShowBox("修改失败！");
                    if (!model.IsEdit)
                        File.WriteAllBytes(model.FilePath, Time);
                }
            }
            catch
            {
                // Any exception takes the same rollback: the work folder is removed, the image is
                // restored, and a local file is rewritten from the saved bytes.
                if (Directory.Exists(storePath))
                    Directory.Delete(storePath, true);
                MessageBoxWindow.ShowBox("修改失败！");
                model.BackImage = beforeImage;
                if (!model.IsEdit)
                    File.WriteAllBytes(model.FilePath, Time);
            }
        }

        /// <summary>
        /// Converts raw bytes to a BitmapImage; any exception during conversion falls back to a
        /// bundled placeholder image.
        /// </summary>
        private BitmapImage GetImageBrush(byte[] fileBytes)
        {
            try
            {
                return ConverHelper.ToBitmapImage(fileBytes);
            }
            catch
            {
                return new BitmapImage(new Uri(@"pack://application:,,,/Images/Image/testback.png"));
            }
        }
    }
}
