/*
 * Drives a WPF screen that records a pen-drawn lesson with audio and packs it into a .wkx archive.
 * Pen samples and canvas erase events from the EquilRecorderControlViewModel become Command
 * objects, one per stroke or erase, stored on the shown Page of Media, while Timeline entries
 * record when each page was on screen. Two background loops run alongside: one copies the WAV
 * recorder's elapsed time into CurrentTimeValue every 50 ms, and one retries the pen connection
 * every 5 seconds. That time value stamps every sample, command and timeline. IsStart starts or
 * resumes the audio and pen and creates the first page when none exists; SaveChecked closes the
 * open timeline, rescales all points to the canvas size, converts the audio, copies backgrounds
 * and zips JSON and media into the archive.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using FenroVia.ADSL.EquilHandler;
using FenroVia.MicroFile.Structure;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.Controls.Windows;
using FenroVia.SyvaNo.Helpers;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using Subjects = FenroVia.SyvaNo.Models.TeacherInfo.Subjects;
using Teams = FenroVia.SyvaNo.Models.TeacherInfo.Teams;
using Page = FenroVia.SyvaNo.Models.Page;
using FenroVia.SyvaNo.ViewModels.MvvmFrame;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// View model behind the recording screen; it takes the pen control's view model in its
    /// constructor and shares with it the Media, the page thumbnails and the shown page index that
    /// the click handlers below read and change.
    /// </summary>
    public class RecordingViewModel : ViewModelBase
    {
        /// <summary>
        /// Pen and canvas control this model drives; it is assigned before the background loops
        /// start, because ConnPenThread reads it from a pool thread.
        /// </summary>
        private EquilRecorderControlViewModel equilViewModel;
        /// <summary>
        /// Polling loop started by InitEvent; it keeps running until Application.Current is null.
        /// </summary>
        private Task recordingTask;
        private Task checkBlueTask;

        #region  属性
        /// <summary>
        /// 是否已保存
        /// </summary>
        private bool isSave = false;

        /// <summary>
        /// 是否开始录制
        /// </summary>
        private bool isStartRecoding = false;

        /// <summary>
        /// 是否改变过数据
        /// </summary>
        private bool isDoed = false;

        /// <summary>
        /// Set only while the time-over branch of the CurrentTimeValue setter runs, and back to
        /// false before that setter returns.
        /// </summary>
        private bool isShowTimerOvered;
        /// <summary>
        /// Elapsed recording time as polled from WAVRecorder; it stamps points, commands and
        /// timelines, and undo and redo move it back or forward.
        /// </summary>
        private int currentTimeValue;
        private ImageModel currcyPageBackImage;
        private Teams.DataItem selectedClass;
        private Subjects.DataItem selectedSubject;
        private bool isReDrawPoints;
        private double pointLeft;
        private double pointTop;
        private string title;
        /// <summary>
        /// Temporary WAV file opened by IsStart when the recorder is in NoStart; SaveChecked
        /// converts this file to MP3 if it exists.
        /// </summary>
        private string mediaFilePath;
        /// <summary>
        /// Shown page: -1 for the cover, 1 and up for pages (Page.index), which is one more than
        /// the matching ImageModel.Index in PageImageList.
        /// </summary>
        private int thisPageIndex;

        /// <summary>
        /// Course metadata for property.json. Title writes course.title here; SaveChecked sets
        /// subject, owner, duration, dates and MD5code on the result of PropertyModel.Clone()
        /// before serializing that result.
        /// </summary>
        private PropertyModel propertyModel = new PropertyModel()
        {
            authorization = new AuthorizationModel()
            {
                author = "示例公司",
                contributor = "示例公司",
                copyright = "示例公司",
                manufacturer = "示例公司",
                permission = "示例公司",
                publisher = "示例公司",
                source = "示例公司"
            },
            course = new CourseModel()
            {
                bookId = "",
                bookName = "",
                bookSectionId = "",
                bookSectionName = "",
                bookUnitId = "",
                bookUnitName = "",
                createDate = "",
                gradeCode = "",
                gradeName = "",
                id = "",
                knowledge = "",
                learnGoal = "",
                MD5code = "",
                ownerName = "",
                subjectCode = "",
                subjectName = "",
                title = "",
                type = "1",
                volumnCode = "",
                volumnName = "",
                ownerId = ""
            },
            general = new GeneralModel() { fileVersion = "1.0", lanauage = "chinese" },
            software = new SoftwareModel() { editor = "pc", minEditorVersion = "1.1", minPlayerVersion = "1.1", version = "1.1" }
        };

        /// <summary>
        /// Lesson data that becomes main.json: pages are created lazily by AddPage, timelines by
        /// AddNewTimeline, and the resources list is replaced in the packed object at save.
        /// </summary>
        private Media media = new Media()
        {
            timelines = new List<Timeline>(),
            resources = new List<Resource>(),
            subTitles = new List<SubTitle>(),
            texture = ""
        };

        /// <summary>
        /// Command built from the current stroke or erase; a start sample replaces it and the end
        /// sample appends it to the shown page. PenReceived drops samples while its eventArgs is
        /// null.
        /// </summary>
        private Command command = new Command();
        /// <summary>
        /// Open timeline of the shown page; AddNewTimeline ends it at the current time, stores it
        /// in media.timelines and opens the next one, and a save leaves it null.
        /// </summary>
        private Timeline timeline = new Timeline();
        /// <summary>
        /// Threshold for the time-over prompt, raised by 60000 each time CurrentTimeValue reaches
        /// it: 600000 first, then 660000, 720000 and so on.
        /// </summary>
        private double totalTimeValue = 600000;
        private bool isSliderEnabled = false;
        /// <summary>
        /// Image shown behind the canvas; the cover and page navigation methods replace it.
        /// </summary>
        private ImageModel backImageSource = new ImageModel() { Image = "/Images/backImageList/kong.jpg" };
        /// <summary>
        /// Placeholder cover: Index -1 marks that no cover was chosen, which SaveChecked rejects
        /// and the CoverBackImage setter does not count as a change.
        /// </summary>
        private ImageModel coverBackImage = new ImageModel() { Image = "/Images/Image/fengmianMenuIco.jpg", Index = -1 };
        /// <summary>
        /// Built-in covers cycled by BeforeBackImageButtonClick and NextBackImageButtonClick by
        /// list position; their Index values 0 to 7 are not -1, so picking one marks the lesson as
        /// changed.
        /// </summary>
        private ObservableCollection<ImageModel> coverImageList = new ObservableCollection<ImageModel>
        {
            new ImageModel{Image="/Images/backImageList/dili.jpg",Index=0},
            new ImageModel{Image="/Images/backImageList/huaxue.jpg",Index=1},
            new ImageModel{Image="/Images/backImageList/kexue.jpg",Index=2},
            new ImageModel{Image="/Images/backImageList/lishi.jpg",Index=3},
            new ImageModel{Image="/Images/backImageList/moren.jpg",Index=4},
            new ImageModel{Image="/Images/backImageList/shuxue.jpg",Index=5},
            new ImageModel{Image="/Images/backImageList/yingyu.jpg",Index=6},
            new ImageModel{Image="/Images/backImageList/yuwen.jpg",Index=7},
        };
        private ObservableCollection<Teams.DataItem> classList = new ObservableCollection<Teams.DataItem>();
        private ObservableCollection<Subjects.DataItem> subjectlist = new ObservableCollection<Subjects.DataItem>();
        /// <summary>
        /// ShowTimerOver holds this at 0.55 for ten seconds and then puts it back to 0.
        /// </summary>
        private double showTimeOverValue = 0;

        /// <summary>
        /// 封面页图片
        /// </summary>
        public ImageModel CurrcyPageBackImage
        {
            get { return currcyPageBackImage; }
            set
            {
                SetProperty(ref currcyPageBackImage, value);
            }
        }

        /// <summary>
        /// 课程属性
        /// </summary>
        public PropertyModel PropertyModel
        {
            get { return propertyModel; }
            set
            {
                SetProperty(ref propertyModel, value);
            }
        }

        /// <summary>
        /// 课程资源
        /// </summary>
        public Media Media
        {
            get { return media; }
            set
            {
                SetProperty(ref media, value);
            }
        }

        /// <summary>
        /// 当前播放的记录
        /// </summary>
        public int CurrentTimeValue
        {
            get { return currentTimeValue; }
            set
            {
                // Runs when the polled time first reaches the limit; the prompt itself is queued
                // to a pool thread, so this setter, called from the polling loop, does not wait
                // ten seconds.
                if (!isShowTimerOvered && value >= TotalTimeValue)//显示倒计时
                {
                    isShowTimerOvered = true;
                    ShowTimerOver();
                    // Raising the limit by 60000 puts later ticks below it again, so the prompt
                    // repeats only when the new limit is reached.
                    TotalTimeValue += 60000;
                    isShowTimerOvered = false;
                }
                SetProperty(ref currentTimeValue, value);
            }
        }

        /// <summary>
        /// 最多允许录制的时长
        /// </summary>
        public double TotalTimeValue
        {
            get { return totalTimeValue; }
            set
            {
                SetProperty(ref totalTimeValue, value);
            }
        }
        /// <summary>
        /// 是否允许改变设置当前录制时长
        /// </summary>
        public bool IsSliderEnabled
        {
            get { return isSliderEnabled; }
            set
            {
                SetProperty(ref isSliderEnabled, value);
            }
        }

        /// <summary>
        /// 当前产品的背景图片
        /// </summary>
        public ImageModel BackImageSource
        {
            get { return backImageSource; }
            set
            {
                SetProperty(ref backImageSource, value);
            }
        }

        /// <summary>
        /// 当前产品的封面页图片
        /// </summary>
        public ImageModel CoverBackImage
        {
            get
            {
                return coverBackImage;
            }
            set
            {
                SetProperty(ref coverBackImage, value);
                // Picking a cover also shows it behind the canvas straight away.
                BackImageSource = value;
                // Only the -1 placeholder is not a change; built-in covers and an uploaded file
                // (Index -2) set isDoed, which makes ExitChecked ask for confirmation.
                if (value.Index != -1)
                    isDoed = true;
            }
        }

        /// <summary>
        /// 封面页图片列表
        /// </summary>
        public ObservableCollection<ImageModel> CoverImageList
        {
            get { return coverImageList; }
            set { coverImageList = value; }
        }

        /// <summary>
        /// 班级列表
        /// </summary>
        public ObservableCollection<Teams.DataItem> ClassList
        {
            get
            {
                return classList;
            }
            set
            {
                SetProperty(ref classList, value);
            }
        }

        /// <summary>
        /// 科目列表
        /// </summary>
        public ObservableCollection<Subjects.DataItem> SubjectList
        {
            get
            {
                return subjectlist;
            }
            set
            {
                SetProperty(ref subjectlist, value);
            }
        }

        /// <summary>
        /// 所选班级
        /// </summary>
        public Teams.DataItem SelectedClass
        {
            get
            {
                return selectedClass;
            }
            set
            {
                SetProperty(ref selectedClass, value);
                // Any class choice counts as an unsaved change for ExitChecked.
                isDoed = true;
            }
        }

        /// <summary>
        /// 所选科目
        /// </summary>
        public Subjects.DataItem SelectedSubject
        {
            get
            {
                return selectedSubject;
            }
            set
            {
                SetProperty(ref selectedSubject, value);
                // Same rule as SelectedClass; SaveChecked additionally refuses to pack without a
                // subject.
                isDoed = true;
            }
        }

        /// <summary>
        /// 超时提示的显示值,绑定到控件
        /// </summary>
        public double ShowTimeOverValue
        {
            get
            {
                return showTimeOverValue;
            }
            set
            {
                SetProperty(ref showTimeOverValue, value);
            }
        }

        /// <summary>
        /// 是否强行绘制
        /// </summary>
        public bool IsReDrawPoints
        {
            get
            {
                return isReDrawPoints;
            }
            set
            {
                SetProperty(ref isReDrawPoints, value);
            }
        }
        #endregion


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="_equilViewModel"></param>
        public RecordingViewModel(EquilRecorderControlViewModel _equilViewModel)
        {
            // Class and subject lists are filled only for a logged-in user; otherwise both stay
            // empty and SaveChecked stops at its login check anyway.
            if (LoginUserModel.IsLogin)
            {
                if (LoginUserModel.Teams != null)
                {
                    LoginUserModel.Teams.ForEach(c =>
                    {
                        ClassList.Add(c);
                    });
                }
                // Fixed subject list; the chosen entry's code and name are copied into the
                // course's subjectCode and subjectName at save.
                Subjects.DataItem data = new Subjects.DataItem();
                data.code = "11";
                data.name = "语文";
                SubjectList.Add(data);
                data = new Subjects.DataItem();
                data.code = "12";
                data.name = "数学";
                SubjectList.Add(data);
                data = new Subjects.DataItem();
                data.code = "13";
                data.name = "英语";
                SubjectList.Add(data);
                data = new Subjects.DataItem();
                data.code = "14";
                data.name = "思想品德(政治)";
                SubjectList.Add(data);
                data = new Subjects.DataItem();
                data.code = "15";
                data.name = "科学";
                SubjectList.Add(data);
                data = new Subjects.DataItem();
                data.code = "16";
                data.name = "物理";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "17";
                data.name = "化学";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "18";
                data.name = "生物";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "19";
                data.name = "地理";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "20";
                data.name = "历史";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "21";
                data.name = "体育";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "22";
                data.name = "艺术";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "23";
                data.name = "音乐";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "24";
                data.name = "美术";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "25";
                data.name = "信息技术";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "26";
                data.name = "通用技术";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "27";
                data.name = "劳动与技术";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "28";
                data.name = "英语口语";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "29";
                data.name = "政治";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "30";
                data.name = "心理";
                SubjectList.Add(data);

                data = new Subjects.DataItem();
                data.code = "32";
                data.name = "写字";
                SubjectList.Add(data);
            }

            // Events are wired before InitEvent, because InitEvent starts ConnPenThread, which
            // calls into equilViewModel.
            equilViewModel = _equilViewModel;
            InitEquilViewModelEvent(equilViewModel);
            InitEvent();
        }

        /// <summary>
        /// 初始化事件
        /// </summary>
        public void InitEvent()
        {
            CheckBlueIsOpen();
            ConnPenThread();
            // Long-running loop: while recording, it copies the recorder's elapsed time into
            // CurrentTimeValue every cycle, which also drives the time-over check in that setter.
            recordingTask = Task.Factory.StartNew(() =>
            {
                while (Application.Current != null)
                {
                    if (isStart)
                    {
                        CurrentTimeValue = WAVRecorder.Intance.CurRecordingTimeLength;
                        System.Diagnostics.Debug.WriteLine("[wkx]定时器时间:" + CurrentTimeValue);
                    }

                    // With a 50 ms pause, stamped times trail the recorder by up to about one
                    // interval.
                    Thread.Sleep(50);
                }

            });
        }

        /// <summary>
        /// 初始化智能笔连接
        /// </summary>
        /// <param name="_equilViewModel"></param>
        public void InitEquilViewModelEvent(EquilRecorderControlViewModel _equilViewModel)
        {
            equilViewModel = _equilViewModel;
            // Detaching before attaching keeps each handler attached once, even when this method
            // is called again for the same control.
            equilViewModel.OnPenConned -= viewModel_OnPenConned;
            equilViewModel.OnPenDisConned -= EquilViewModel_OnPenDisConned;
            equilViewModel.OnPenReceived -= viewModel_OnPenReceived;
            equilViewModel.OnNewPaged -= equilViewModel_OnNewPaged;
            equilViewModel.OnPenConned += viewModel_OnPenConned;
            equilViewModel.OnPenDisConned += EquilViewModel_OnPenDisConned;
            equilViewModel.OnPenReceived += viewModel_OnPenReceived;
            equilViewModel.OnNewPaged += equilViewModel_OnNewPaged;

            // Canvas erasing is recorded apart from pen samples: StrokeErasing opens and continues
            // an erase command and the left-button release closes it.
            equilViewModel.CurCanvas.MouseLeftButtonUp -= CurCanvas_MouseLeftButtonUp;
            equilViewModel.CurCanvas.StrokeErasing -= CurCanvas_StrokeErasing;
            equilViewModel.CurCanvas.MouseLeftButtonUp += CurCanvas_MouseLeftButtonUp;
            equilViewModel.CurCanvas.StrokeErasing += CurCanvas_StrokeErasing;

        }

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="sender"></param>
        private void InitParams(object sender)
        {
            // Resets the screen after exit or a confirmed save: clears the drawing, zeroes both
            // the shown time and the recorder's time, and unchecks sender, which must be an
            // ImageCheckBox.
            equilViewModel.ChangeDrawed(null);
            if (recordingTask != null)
            {
                recordingTask = null;
            }
            CurrentTimeValue = 0;
            WAVRecorder.Intance.CurRecordingTimeLength = 0;
            // With MainContextState false, ConnPenThread skips its pen check and reconnect until
            // something sets it true again.
            MainWindowViewModel.Interaction.MainContextState = false;
            ((ImageCheckBox)sender).IsChecked = false;
        }

        /// <summary>
        /// 开启线程 定时判断是否智能笔连接了
        /// </summary>
        private void ConnPenThread()
        {
            // Pen watchdog on a pool thread with no exit: every 5 seconds, if MainContextState is
            // true, it copies the pen state into IsPenConn and calls Connection while the pen is
            // not connected.
            ThreadPool.QueueUserWorkItem(e =>
            {
                Thread.Sleep(100);
                while (true)
                {
                    // MainContextState is nullable here; null is treated like false.
                    if (MainWindowViewModel.Interaction.MainContextState != null && (bool)MainWindowViewModel.Interaction.MainContextState)
                    {
                        IsPenConn = equilViewModel.IsPenConnection;
                        if (!IsPenConn)
                        {
                            System.Diagnostics.Debug.WriteLine("wkx:正在执行连接智能笔！");
                            equilViewModel.Connection();
                        }
                    }
                    Thread.Sleep(5000);//5秒 请中一次
                }
            });
        }

        /// <summary>
        /// 当笔断开时触发
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EquilViewModel_OnPenDisConned(object sender, EventArgs e)
        {
            // Through the IsPenConn setter this also stops a recording in progress.
            IsPenConn = false;
            System.Diagnostics.Debug.WriteLine("wkx:当笔断开触发IsPenConn:" + IsPenConn);
        }

        private void viewModel_OnPenReceived(object sender, EquilPenEventArgs e)
        {
            // Pen samples take the Point path and end up in a command's points list.
            PenReceived(e.PointStyle, "Point");
        }
        /// <summary>
        /// True from the first StrokeErasing sample of a gesture until the next left-button release
        /// closes it.
        /// </summary>
        private bool isStartEraser = false;
        /// <summary>
        /// Position of the previous eraser sample, used as pX and pY of the next one, so each
        /// sample describes a segment from there to the mouse.
        /// </summary>
        private Point lastEraserPoint = new Point();

        /// <summary>
        /// 自定义鼠标抬起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CurCanvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A release with no eraser command opened since the last one has nothing to close;
            // its point would otherwise be added to the last stored command.
            if (!isStartEraser)
            {
                return;
            }
            // Cleared before anything else, so a second release without new erasing returns at the
            // check above.
            isStartEraser = false;
            // Only point erasing is recorded; in any other editing mode the release just clears
            // the flag.
            if (equilViewModel.CurCanvas.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                Point pp = Mouse.GetPosition(equilViewModel.CurCanvas);
                PointStyle pStyle = new PointStyle();
                pStyle.PenSize = equilViewModel.EraseSize;
                pStyle.penColor = "#FF000000";
                pStyle.cX = pp.X;
                pStyle.cY = pp.Y;
                pStyle.pX = lastEraserPoint.X;
                pStyle.pY = lastEraserPoint.Y;
                pStyle.pageHeight = equilViewModel.InkCanvasSizeAfter.Height;
                pStyle.pageWidth = equilViewModel.InkCanvasSizeAfter.Width;
                pStyle.time = CurrentTimeValue;
                // EventType 3 makes PenReceived stamp the end time and append the erase command to
                // the shown page.
                pStyle.EventType = 3;//擦除操作
                lastEraserPoint = new Point(pp.X, pp.Y);
                PenReceived(pStyle, "Eraser");
                System.Diagnostics.Debug.WriteLine("wkx:CurCanvas_MouseLeftButtonUp-isStartEraser:" + isStartEraser + "== pStyle.EventType:" + pStyle.EventType);
            }
        }

        /// <summary>
        /// 自定义擦除事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CurCanvas_StrokeErasing(object sender, InkCanvasStrokeErasingEventArgs e)
        {
            // One eraser sample per erase event, carrying the canvas size in pageWidth and
            // pageHeight so SaveChecked can rescale it.
            if (equilViewModel.CurCanvas.EditingMode == InkCanvasEditingMode.EraseByPoint)
            {
                Point pp = Mouse.GetPosition(equilViewModel.CurCanvas);
                PointStyle pStyle = new PointStyle();
                pStyle.PenSize = equilViewModel.EraseSize;
                pStyle.penColor = "#FF000000";
                pStyle.cX = pp.X;
                pStyle.cY = pp.Y;
                pStyle.pX = lastEraserPoint.X;
                pStyle.pY = lastEraserPoint.Y;
                pStyle.pageHeight = equilViewModel.InkCanvasSizeAfter.Height;
                pStyle.pageWidth = equilViewModel.InkCanvasSizeAfter.Width;
                pStyle.time = CurrentTimeValue;
                System.Diagnostics.Debug.WriteLine("wkx:CurCanvas_StrokeErasing-isStartEraser:" + isStartEraser);
                // The first sample of a gesture is a start (1), which makes PenReceived open a new
                // command; later samples are middle ones (2).
                if (!isStartEraser)
                {
                    pStyle.EventType = 1;//开始操作
                    isStartEraser = true;
                }
                else
                    pStyle.EventType = 2;//中间临时操作
                lastEraserPoint = new Point(pp.X, pp.Y);
                PenReceived(pStyle, "Eraser");
                System.Diagnostics.Debug.WriteLine("wkx:CurCanvas_StrokeErasing-isStartEraser:" + isStartEraser + "== pStyle.EventType:" + pStyle.EventType);
            }

        }

        private void viewModel_OnPenConned(object sender, EventArgs e)
        {
            // A connected pen lets IsStart begin recording.
            IsPenConn = true;
            System.Diagnostics.Debug.WriteLine("wkx:当笔连接触发IsPenConn:" + IsPenConn);
        }

        private void equilViewModel_OnNewPaged(object sender, NewPageEventArgs e)
        {
            // A new page reported by the pen adds a blank page and switches to it, the same as the
            // add-page button.
            AddNewPage(sender, null);
        }

        #region 其他属性
        /// <summary>
        /// Backing field of IsPenConn; IsStart refuses to start while it is false.
        /// </summary>
        private bool isPenConn = false;
        /// <summary>
        /// Backing field of IsStart, also read directly by the polling loop in InitEvent.
        /// </summary>
        private bool isStart = false;
        private bool isBluethoothed = false;
        private bool isSelectPPt = false;
        /// <summary>
        /// Setting it only stores the value and passes it to the pen control; the view is switched
        /// by ChangePage, ChangeNextPage, RefreshPage and CoverPageClick.
        /// </summary>
        public int ThisPageIndex
        {
            get
            {
                return thisPageIndex;
            }
            set
            {
                thisPageIndex = value;
                equilViewModel.CurthisPageIndex = value;
            }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get
            {
                return title;
            }
            set
            {
                SetProperty(ref title, value);
                // SaveChecked validates this copy in PropertyModel.course.title, not the title
                // field.
                PropertyModel.course.title = value;
                isDoed = true;
            }
        }

        /// <summary>
        /// 是否已经开始录制
        /// </summary>
        public bool IsStart
        {
            get
            {
                return isStart;
            }
            set
            {
                // Starting without a pen shows a message and leaves isStart as it was; stopping is
                // always let through.
                if (!IsPenConn && value)
                {
                    MessageBoxWindow.ShowBox("请先连接智能笔");
                    return;
                }
                if (value)
                {
                    // isStartRecoding stays set from here on, which blocks page deletion in
                    // DeleteButtonClick.
                    isStartRecoding = true;
                    isDoed = true;
                }
                SetProperty(ref isStart, value);
                if (value)
                {
                    try
                    {
                        // At time 0 a first timeline, marked New, is opened for the shown page.
                        if (CurrentTimeValue <= 0)
                            timeline = new Timeline() { page = ThisPageIndex, handle = "New", index = ThisPageIndex, start = CurrentTimeValue };
                        equilViewModel.Start();
                        // NoStart means no file has been opened yet, so a new temporary WAV is
                        // started. Any other state resumes the existing file, so pause and restart
                        // keep one audio track.
                        if (WAVRecorder.Intance.RecordStatus == RecordStatusEnum.NoStart)
                        {
                            mediaFilePath = LocationInfoModel.TempPath + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".wav";
                            // A non-empty string from StartRecording is an error: recording is
                            // switched off again, which stops the pen and pauses the recorder, and
                            // the recorder is then ended.
                            string errstr = WAVRecorder.Intance.StartRecording(mediaFilePath);
                            if (!string.IsNullOrEmpty(errstr))
                            {
                                MessageBoxWindow.ShowBox(errstr);
                                IsStart = false;
                                WAVRecorder.Intance.StopAndSave();
                            }
                            else if (Media.pages == null)
                            {
                                // The first start with no pages creates page 1 and switches to it,
                                // so strokes have a page to land on.
                                AddNewPage(null, null);
                            }
                        }
                        else
                        {
                            WAVRecorder.Intance.ResumeRecording();
                        }
                    }
                    catch (Exception e)
                    {
                        // Any exception while starting is shown and undone the same way as a
                        // StartRecording error.
                        MessageBoxWindow.ShowBox("开始录音时出错，原因：" + e.Message);
                        IsStart = false;
                        WAVRecorder.Intance.StopAndSave();
                    }
                }
                else
                {
                    // Stopping pauses rather than ends the audio, so the next start resumes the
                    // same file.
                    equilViewModel.Stop();
                    WAVRecorder.Intance.Pause();
                }
            }
        }

        /// <summary>
        /// 是否智能笔已连接
        /// </summary>
        public bool IsPenConn
        {
            get
            {
                return isPenConn;
            }
            set
            {
                SetProperty(ref isPenConn, value);
                // Losing the pen during a recording stops it; the IsStart setter then stops the
                // pen control and pauses the audio.
                if (IsStart)
                {
                    if (value == false)
                    {
                        IsStart = false;
                    }
                }
            }
        }

        /// <summary>
        /// 是否已连接蓝牙
        /// </summary>
        public bool IsBluethoothed
        {
            get
            {
                return isBluethoothed;
            }
            set
            {
                SetProperty(ref isBluethoothed, value);
            }
        }

        /// <summary>
        /// 是否显示打开ppt的面板
        /// </summary>
        public bool IsSelectPPt
        {
            get
            {
                return isSelectPPt;
            }
            set
            {
                SetProperty(ref isSelectPPt, value);
            }
        }
        /// <summary>
        /// 当前画笔坐标X
        /// </summary>
        public double PointLeft
        {
            get { return pointLeft; }
            set
            {
                SetProperty(ref pointLeft, value);
            }
        }
        /// <summary>
        /// 当前画笔坐标Y
        /// </summary>
        public double PointTop
        {
            get { return pointTop; }
            set
            {
                SetProperty(ref pointTop, value);
            }
        }

        /// <summary>
        /// 撤销集合
        /// </summary>
        List<RevokeModel> revokedCommands = new List<RevokeModel>();

        /// <summary>
        /// 颜色字符串
        /// </summary>
        private SolidColorBrush burshstr = Brushes.Black;
        public SolidColorBrush Burshstr
        {
            get { return burshstr; }
            set
            {
                SetProperty(ref burshstr, value);
                OnColorChange();
                isDoed = true;
            }
        }
        /// <summary>
        /// 左侧页面列表
        /// </summary>
        private ObservableCollection<ImageModel> pageImageList = new ObservableCollection<ImageModel>();
        public ObservableCollection<ImageModel> PageImageList
        {
            get { return pageImageList; }
            set { pageImageList = value; }
        }

        /// <summary>
        /// 底部小黑板图片列表
        /// </summary>
        private ObservableCollection<ImageModel> toolBackImageList = new ObservableCollection<ImageModel>
        {
            new ImageModel{Image="/Images/toolbacklist/toolbackwhite.jpg",Name="白",Thumb="/Images/toolbacklist/toolbackwhite.png"},
             new ImageModel{Image="/Images/toolbacklist/toolbackgreen.jpg",Name="绿",Thumb="/Images/toolbacklist/toolbackgreen.png"},
              new ImageModel{Image="/Images/toolbacklist/toolbackblack.jpg",Name="黑",Thumb="/Images/toolbacklist/toolbackblack.png"},
               new ImageModel{Image="/Images/toolbacklist/tianzige.jpg",Name="田字格",Thumb="/Images/toolbacklist/toolbacktianzige.png"},
                new ImageModel{Image="/Images/toolbacklist/pinyinsixiange.jpg",Name="四线格",Thumb="/Images/toolbacklist/toolbackpysixiange.png"},
                 new ImageModel{Image="/Images/toolbacklist/sixiange.jpg",Name="拼音四线格",Thumb="/Images/toolbacklist/toolbacksixiange.png"},
                  new ImageModel{Image="/Images/toolbacklist/pinyintianzige.jpg",Name="拼音田字格",Thumb="/Images/toolbacklist/toolbackpytianzige.png"},
        };
        public ObservableCollection<ImageModel> ToolBackImageList
        {
            get { return toolBackImageList; }
            set { toolBackImageList = value; }
        }
        #endregion

        #region 点击事件
        /// <summary>
        /// 上一张背景图片 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void BeforeBackImageButtonClick(object sender, RoutedEventArgs e)
        {
            // Steps back through the built-in covers and wraps from the first to the last. A cover
            // not in the list, the placeholder or an uploaded file, gives -1, which is treated as
            // 0 and so also moves to the last entry.
            var index = CoverImageList.IndexOf(coverBackImage);
            if (index < 0)
            {
                index = 0;
            }
            if (index > 0)
            {
                index--;
            }
            else if (index == 0)
            {
                index = CoverImageList.Count - 1;
            }
            CoverBackImage = CoverImageList[index];
        }
        /// <summary>
        /// 下一张背景图片 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void NextBackImageButtonClick(object sender, RoutedEventArgs e)
        {
            // Steps forward and wraps from the last to the first; a cover not in the list gives
            // -1, which becomes 0, the first entry.
            var index = CoverImageList.IndexOf(coverBackImage);
            if (index >= CoverImageList.Count - 1)
            {
                index = 0;
            }
            else
            {
                index++;
            }
            CoverBackImage = CoverImageList[index];
        }
        /// <summary>
        /// 文件上传 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AutoBackImageButtonClick(object sender, RoutedEventArgs e)
        {
            // Extensions allowed for an uploaded cover; the same keys build the dialog filter and
            // check the chosen file.
            Dictionary<string, string> types = new Dictionary<string, string>();
            types.Add(".jpg", "jpg文件");
            types.Add(".jpeg", "jpeg文件");
            types.Add(".png", "png文件");
            types.Add(".bmp", "bmp文件");

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = "C:\\";
            // After the loop the filter is one group listing *.jpg;*.jpeg;*.png;*.bmp; under one
            // caption.
            openFileDialog.Filter = "图像文件|";
            foreach (var v in types)
            {
                openFileDialog.Filter += "*" + v.Key + ";";
            }
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true)
            {
                string fileName = openFileDialog.FileName;
                if (!string.IsNullOrWhiteSpace(fileName))
                {
                    var finfo = new System.IO.FileInfo(fileName);
                    // The extension is matched in lower case, so a file ending in ".JPG" is
                    // accepted too.
                    if (types.Keys.Contains(finfo.Extension.ToLower()))
                    {
                        // Index -2 marks a file from disk: it is not -1, so it passes
                        // SaveChecked's cover check and counts as a change.
                        CoverBackImage = new ImageModel()
                        {
                            Image = fileName,
                            Thumb = fileName,
                            Index = -2,
                            Name = ""
                        };
                        BackImageSource = CoverBackImage;
                    }

                }
            }
        }
        /// <summary>
        /// 新增页 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void AddNewPage(object sender, RoutedEventArgs e)
        {
            // New blank page numbered one past the highest Index in the list, or 0 for the first;
            // e.g. thumbnails 0, 1 and 2 give Index 3, which AddPage turns into page index 4.
            ImageModel model = new ImageModel()
            {
                Image = "/Images/backImageList/kong.jpg",
                Index = ((PageImageList != null && PageImageList.Count > 0) ? PageImageList.Max(c => c.Index) + 1 : 0),
                Thumb = "/Images/backImageList/kong.jpg"
            };
            AddPage(model);
        }
        /// <summary>
        /// 点击封面页 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void CoverPageClick(object sender, RoutedEventArgs e)
        {
            // Shows the cover and clears the drawing; with ThisPageIndex at -1, PenReceived drops
            // all pen input until a page is chosen.
            BackImageSource = CoverBackImage;
            ThisPageIndex = -1;
            equilViewModel.ChangeDrawed(null);
        }

        /// <summary>
        /// 点击页  点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnPageClick(object sender, RoutedEventArgs e)
        {
            // The clicked thumbnail is kept in CurrcyPageBackImage, which DeleteButtonClick reads
            // for its confirmation.
            CurrcyPageBackImage = (sender as Button).DataContext as ImageModel;
            // Thumbnail Index + 1 is the page index, so clicking the page already shown does
            // nothing.
            if (CurrcyPageBackImage.Index + 1 == ThisPageIndex)
            {
                return;
            }
            if (BackImageSource == CurrcyPageBackImage || CurrcyPageBackImage == null)
            {
                return;
            }
            BackImageSource = CurrcyPageBackImage;

            //切换页
            ChangePage(CurrcyPageBackImage.Index);
        }

        public void ChecketFilesControl_InsertBtnClick(object sender, CheckedFilesEventArgs e)
        {
            // Each checked file becomes a page with that image. The Index is recomputed per file
            // because AddPage grows PageImageList, so the files get consecutive numbers and the
            // last one ends up shown.
            e.ChecketedList.ForEach((s) =>
            {
                AddPage(new ImageModel()
                {
                    Image = s.Image,
                    Index = ((PageImageList != null && PageImageList.Count > 0) ? PageImageList.Max(c => c.Index) + 1 : 0),
                    Thumb = s.Image
                });
            });
            IsSelectPPt = false;
            isDoed = true;
        }
        /// <summary>
        /// 退出 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ExitChecked(object sender, RoutedEventArgs e)
        {
            // Confirmation is asked only when something changed and no save has completed;
            // answering no leaves the session untouched.
            if (!isSave && isDoed)
            {
                if (MessageBoxWindow.ShowBox("确定放弃您辛苦录制的微课？", 1, null) != true)
                {
                    return;
                }
            }
            // Stopping pauses audio and pen; StopAndSave then ends the recorder, and InitParams
            // resets time and drawing.
            IsStart = false;
            WAVRecorder.Intance.StopAndSave();
            InitParams(sender);
        }
        /// <summary>
        /// 插入文字按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void InsertTextClick(object sender, RoutedEventArgs e)
        {

        }
        /// <summary>
        /// 橡皮擦按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void EraserClick(object sender, RoutedEventArgs e)
        {
            equilViewModel.SetEraseMode();
        }
        /// <summary>
        /// 画笔按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PenClick(object sender, RoutedEventArgs e)
        {
            equilViewModel.SetPenMode();
        }
        /// <summary>
        /// 用于刷新画布绘制区域
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SetDrawRect(object sender, RoutedEventArgs e)
        {
            // Passes a size change on to the pen control so it updates its drawing area.
            equilViewModel.UserControl_SizeChanged(sender, e);
        }
        /// <summary>
        /// 全屏切换
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void FullScreenClick(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 撤销按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RevokeButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Recording is paused first, so the polling loop stops writing the time while it
                // is rewound below.
                IsStart = false;

                // The command with the latest start across all pages is undone. With no commands
                // at all, Max throws InvalidOperationException, which is caught below, and nothing
                // changes.
                int startTime = media.pages.Where(c => c.commands.Count > 0).Max(c => c.commands.Max(d => d.start));

                Page page = null;
                // Commands are matched by start time; if several share it, the first page in list
                // order and the first match on it are taken.
                var PageL = media.pages.Where(pages => pages.commands.Count(c => c.start == startTime) > 0);//查找得到该条数据所在那个页面
                page = PageL.FirstOrDefault();
                if (page != null && page.commands.Count > 0)
                {
                    Command cmodel = page.commands.Where(c => c.start == startTime).First();
                    if (cmodel != null)
                    {
                        page.commands.Remove(cmodel);
                        // Undone commands are stacked with their page index for
                        // RecoveryButtonClick; a new stroke or erase start clears the stack in
                        // PenReceived.
                        revokedCommands.Add(new RevokeModel { PageIndex = page.index, Command = cmodel });//加入到集合中
                        RefreshPage(page.index);
                        // Time rewinds to the undone command's start, e.g. a stroke drawn from
                        // 12000 to 13500 sets it to 12000.
                        CurrentTimeValue = cmodel.start;
                    }

                }

            }
            catch (InvalidOperationException)
            {

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// 恢复按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RecoveryButtonClick(object sender, RoutedEventArgs e)
        {
            // Redo pauses recording, takes the most recently undone command back to its page,
            // redraws that page and moves the time to the command's end.
            IsStart = false;
            if (revokedCommands.Count <= 0)
            {
                return;
            }
            RevokeModel cmodel = revokedCommands.LastOrDefault();
            Page page = media.pages.Where(p => p.index == cmodel.PageIndex).FirstOrDefault();

            page.commands.Add(cmodel.Command);

            RefreshPage(page.index);

            revokedCommands.Remove(cmodel);
            // In the undo example, the time goes forward to 13500 again.
            CurrentTimeValue = cmodel.Command.end;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void SaveChecked(object sender, RoutedEventArgs e)
        {
            // Stage marker updated as the save proceeds and shown in the failure message, to tell
            // how far the save got.
            string ii = "";
            try
            {
                ((FrameworkElement)sender).IsEnabled = false;
                // Recording is paused before anything is checked or written.
                IsStart = false;

                // Checks run in order: login, subject, title, cover, at least one page. Each
                // failure shows a message, re-enables the button and returns before anything is
                // written.
                if (!LoginUserModel.IsLogin)
                {
                    MessageBoxWindow.ShowBox("您还未登录，请先登录后重试！");
                    ((FrameworkElement)sender).IsEnabled = true;
                    return;
                }

                if (SelectedSubject == null)
                {
                    MessageBoxWindow.ShowBox("请先选择发布科目！");
                    ((FrameworkElement)sender).IsEnabled = true;
                    return;
                }

                if (string.IsNullOrWhiteSpace(PropertyModel.course.title))
                {
                    MessageBoxWindow.ShowBox("请输入微课标题");
                    ((FrameworkElement)sender).IsEnabled = true;
                    return;
                }

                // Index -1 is the placeholder, so a built-in or uploaded cover is required; its
                // image is later compressed into mthumbs.png.
                if (CoverBackImage == null || string.IsNullOrEmpty(CoverBackImage.Image) || CoverBackImage.Index == -1)
                {
                    MessageBoxWindow.ShowBox("请选择封面图片");
                    ((FrameworkElement)sender).IsEnabled = true;
                    return;
                }

                if (Media.pages == null || Media.pages.Count <= 0)
                {
                    MessageBoxWindow.ShowBox("您并没有添加页数据");
                    ((FrameworkElement)sender).IsEnabled = true;
                    return;
                }
                // Only the directory part of this path is used; the working folder is a new
                // Ticks-named folder inside it, with resources and media subfolders.
                string locationFile = LocationInfoModel.LocationWkxPath + DateTime.Now.Ticks.ToString() + ".wkx";
                string dir = System.IO.Path.GetDirectoryName(locationFile) + "\\" + DateTime.Now.Ticks.ToString();
                string resourcesdir = dir + "\\resources";
                string mediadir = dir + "\\media";

                // MP3 target in the temporary folder, with a random name.
                string newmediaorg = LocationInfoModel.TempPath + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".mp3";//新mp3文件
                // An existing folder of the same name is removed first, so the package starts
                // empty.
                if (System.IO.Directory.Exists(dir))
                {
                    System.IO.Directory.Delete(dir, true);
                }
                if (!System.IO.Directory.Exists(LocationInfoModel.TempPath))
                {
                    System.IO.Directory.CreateDirectory(LocationInfoModel.TempPath);
                }
                System.IO.Directory.CreateDirectory(dir);
                System.IO.Directory.CreateDirectory(resourcesdir);
                System.IO.Directory.CreateDirectory(mediadir);
                ii = "779";
                // The recorder is ended here so the WAV file is complete before conversion.
                WAVRecorder.Intance.StopAndSave();
                // Without a recorded WAV file no MP3 is produced and the copy below is skipped.
                if (System.IO.File.Exists(mediaFilePath)) WAVRecorder.Intance.WavToMp3(mediaFilePath, newmediaorg);

                // The packed copy gets its own name, so a later save still converts the recorded
                // WAV and not this file, which goes with the working folder.
                string mediaFile = mediadir + "\\media_resources.mp3";//录制的音频文件
                if (System.IO.File.Exists(newmediaorg))
                {
                    System.IO.File.Copy(newmediaorg, mediaFile);
                    System.Diagnostics.Debug.WriteLine("wkx:复制音频文件到wkx打包目录:" + mediaFile);
                }

                //强制生成是一个时间轴恢复主时间轴
                AddNewTimeline(ThisPageIndex, true);
                // Duration is the current time value, as last polled or as moved by undo or redo.
                Media.duration = CurrentTimeValue;//课程长度
                Media.version = "2.1";
                ii = "814";
                // All pages get the current canvas size, and every stored pen and eraser sample is
                // rescaled to it.
                foreach (var p in Media.pages)
                {
                    // Page size is the canvas size cut to whole numbers.
                    p.width = (int)equilViewModel.InkCanvasSizeAfter.Width;
                    p.height = (int)equilViewModel.InkCanvasSizeAfter.Height;
                    foreach (var c in p.commands)
                    {
                        if (c.eventArgs.points != null && c.eventArgs.points.Count > 0)
                        {
                            // Points are stored in the coordinates of the page size they were
                            // captured at. They are rescaled here to the final canvas size. For
                            // example, cX 200 captured on an 800-wide page becomes 300 on a
                            // 1200-wide canvas. PenSize follows the width ratio only. A pageWidth
                            // of 0 would turn the values into infinity or NaN. The point then
                            // carries the canvas size, so a later save or redraw does not scale it
                            // again.
                            foreach (var pointStyle in c.eventArgs.points)//点数据重新整理下相对与新分辨率的值
                            {
                                PointStyle po = pointStyle;
                                po.cX = (Math.Round(po.cX * (equilViewModel.InkCanvasSizeAfter.Width / po.pageWidth), 5));
                                po.cY = (Math.Round(po.cY * (equilViewModel.InkCanvasSizeAfter.Height / po.pageHeight), 5));
                                po.pX = (Math.Round(po.pX * (equilViewModel.InkCanvasSizeAfter.Width / po.pageWidth), 5));
                                po.pY = (Math.Round(po.pY * (equilViewModel.InkCanvasSizeAfter.Height / po.pageHeight), 5));
                                po.PenSize = Math.Round(po.PenSize * (equilViewModel.InkCanvasSizeAfter.Width / po.pageWidth), 5);
                                po.pageWidth = equilViewModel.InkCanvasSizeAfter.Width;
                                po.pageHeight = equilViewModel.InkCanvasSizeAfter.Height;
                            }
                        }
                        // Eraser samples are rescaled exactly like pen points.
                        if (c.eventArgs.erasers != null && c.eventArgs.erasers.Count > 0)
                        {
                            foreach (var pointStyle in c.eventArgs.erasers)//点数据重新整理下相对与新分辨率的值
                            {
                                PointStyle po = pointStyle;
                                po.cX = (Math.Round(po.cX * (equilViewModel.InkCanvasSizeAfter.Width / po.pageWidth), 5));
                                po.cY = (Math.Round(po.cY * (equilViewModel.InkCanvasSizeAfter.Height / po.pageHeight), 5));
                                po.pX = (Math.Round(po.pX * (equilViewModel.InkCanvasSizeAfter.Width / po.pageWidth), 5));
                                po.pY = (Math.Round(po.pY * (equilViewModel.InkCanvasSizeAfter.Height / po.pageHeight), 5));
                                po.PenSize = Math.Round(po.PenSize * (equilViewModel.InkCanvasSizeAfter.Width / po.pageWidth), 5);
                                po.pageWidth = equilViewModel.InkCanvasSizeAfter.Width;
                                po.pageHeight = equilViewModel.InkCanvasSizeAfter.Height;
                            }
                        }
                    }
                }

                // Serializing and reading back yields mediaTemp, the object that is edited for
                // packing: its resources, date, owner and page backgrounds are set below before it
                // is written.
                string str = JsonHelper.JsonSerializer<Media>(Media);
                var mediaTemp = JsonHelper.JsonSerializer<Media>(str);
                // Fixed resource entries: id 1 for the audio and id 2 for the cover thumbnail;
                // background images follow from id 3 up.
                mediaTemp.resources = new List<Resource>()
                     {
                       new Resource(){ file="media_resources.mp3",id=1,type="Media"},
                       new Resource(){ file="mthumbs.png",id=2,type="Image"}
                   };//空对象自定义赋值
                mediaTemp.date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                mediaTemp.audio = "media_resources.mp3";
                mediaTemp.ownerName = LoginUserModel.User.userName;
                mediaTemp.ownerId = LoginUserModel.User.id.ToString();
                mediaTemp.texture = "";
                // Course data for property.json is filled on this clone: subject from the chosen
                // subject, owner from the logged-in user, duration from the media and both
                // software dates from the creation time.
                PropertyModel pp = PropertyModel.Clone();
                pp.course.subjectCode = SelectedSubject.code;
                pp.course.subjectName = SelectedSubject.name;
                pp.course.ownerId = LoginUserModel.User.id.ToString();
                pp.course.ownerName = LoginUserModel.User.userName;
                pp.course.duration = mediaTemp.duration;
                pp.course.createDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                // This value is stored as MD5code and also passed to ZipHelper.CreateZip below.
                pp.course.MD5code = Security.CreatePassword();
                pp.software.createDate = pp.course.createDate;
                pp.software.modifyDate = pp.course.createDate;
                ii = "846";
                // Pages are grouped by background path so each distinct image is copied once;
                // every page in a group then gets the same copied file name as background and
                // thumb.
                var imagesList = mediaTemp.pages.GroupBy(c => c.background).ToList();//去重
                for (int i = 0; i < imagesList.Count; i++)
                {
                    // Names differ only by the current file time: b, then that number, then the
                    // source extension.
                    var CopyStr = new
                     {
                         fileName = "b" + DateTime.Now.ToFileTimeUtc() + System.IO.Path.GetExtension(imagesList[i].Key)
                     };
                    // Copies the background, an application image path such as /Images/... or a
                    // file chosen from disk, into the resources folder.
                    GetAssemblyFile.GetApplicationFileAndsave(imagesList[i].Key, resourcesdir + "\\" + CopyStr.fileName);//复制背景文件到指定目录
                    // Each id is one past the highest so far: 3 for the first background, 4 for
                    // the next, and so on.
                    mediaTemp.resources.Add(new Resource()
                    {
                        file = CopyStr.fileName,
                        type = "Image",
                        id = mediaTemp.resources.Max(c => c.id) + 1
                    });
                    imagesList[i].ToList().ForEach(s =>
                    {
                        s.background = CopyStr.fileName;
                        s.thumb = CopyStr.fileName;
                    });
                    // A short pause before the next name, because names rest on the clock alone.
                    System.Threading.Thread.Sleep(10);
                }

                ii = "873";
                str = JsonHelper.JsonSerializer<Media>(mediaTemp);
                string jsonP = JsonHelper.JsonSerializer<PropertyModel>(pp);
                ii = "886";
                // The package folder holds main.json, property.json, an empty subtitle.json,
                // mthumbs.png made from the cover, and the resources and media folders.
                System.IO.File.WriteAllText(dir + "\\main.json", str);
                System.IO.File.WriteAllText(dir + "\\property.json", jsonP);
                System.IO.File.WriteAllText(dir + "\\subtitle.json", "");
                ImageHelper.CompressImageSize(CoverBackImage.Image, dir + "\\mthumbs.png");

                // The archive gets a random name with the .wkx extension in the parent of the
                // working folder, the folder of LocationWkxPath; the MD5code value goes in as the
                // third argument.
                ZipHelper.CreateZip(dir, System.IO.Directory.GetParent(dir).ToString() + "\\" + System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetRandomFileName()) + ".wkx", pp.course.MD5code);
                try
                {
                    // The working folder is removed after zipping; a failure to delete it is
                    // ignored.
                    System.IO.Directory.Delete(dir, true);
                }
                catch
                {

                }

                // Flags that a new local package exists.
                LocationInfoModel.HasNewLocationWkxFIles = true;
                ii = "907";
                ((FrameworkElement)sender).IsEnabled = true;
                isSave = true;
                // isSave was just set, so a later exit asks no confirmation. Accepting the prompt
                // resets the screen and opens the local view.
                if (MessageBoxWindow.ShowBox("保存成功,立即去本地查看我的微课！", 2) == true)
                {
                    InitParams(sender);
                    MainWindowViewModel.Interaction.LocalViewShow = true;
                }

            }
            catch (Exception ex)
            {
                // On any failure the stage marker and the exception message are shown, and the
                // working folder is left as it was.
                MessageBoxWindow.ShowBox("保存失败！" + ii + "行！");
                MessageBox.Show(ex.Message);
            }
            ((ImageCheckBox)sender).IsChecked = false;
            ((FrameworkElement)sender).IsEnabled = true;
        }

        /// <summary>
        /// 当前页背景选择本地图片设置 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TopPictureChecked(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = "C:\\";
            // Only .jpg is offered first; through All files any file can be chosen, and it is set
            // as the background as it is.
            openFileDialog.Filter = "jpg文件 (*.jpg)|*.jpg|All files (*.*)|*.*";
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            if (openFileDialog.ShowDialog() == true)
            {
                string path = openFileDialog.FileName;
                SetPageBackGround(path);
            }
            ((ImageCheckBox)sender).IsChecked = false;
        }

        /// <summary>
        /// 当前页背景改变 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangeBackGroundClick(object sender, RoutedEventArgs e)
        {
            // The clicked board entry's Image becomes the shown page's background.
            ImageModel im = (sender as FrameworkElement).DataContext as ImageModel;
            SetPageBackGround(im.Image);
        }

        /// <summary>
        /// 笔的画笔大小改变 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ChangePenThicknessClick(object sender, RoutedEventArgs e)
        {
            // The button's Opacity carries the thickness: width and height become twice it, e.g.
            // Opacity 0.5 gives 1.
            var model = ((RadioButton)sender).Opacity * 2;
            DrawingAttributes da = equilViewModel.GetPen();
            da.Width = model;
            da.Height = model;
            equilViewModel.SetPen(da);

        }

        /// <summary>
        /// 当笔的颜色改变
        /// </summary>
        public void OnColorChange()
        {
            // A new DrawingAttributes gets the chosen color with the current width and height;
            // other settings of the old pen are not carried over.
            DrawingAttributes da = equilViewModel.GetPen();
            DrawingAttributes da2 = new DrawingAttributes();
            da2.Color = Burshstr.Color;
            da2.Width = da.Width;
            da2.Height = da.Height;
            equilViewModel.SetPen(da2);
        }

        /// <summary>
        /// 删除某页 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DeleteButtonClick(object sender, RoutedEventArgs e)
        {
            // Deletion is refused once recording has started in this session.
            if (isStartRecoding)
            {
                MessageBoxWindow.ShowBox("已开始录制之后不允许删除！");
                return;
            }
            if (CurrcyPageBackImage == null)
            { return; }
            // The number shown is Index + 2, so the first page (Index 0) is offered as 2.
            if (MessageBoxWindow.ShowBox("确定删除" + (CurrcyPageBackImage.Index + 2) + "页？", 1) == true)
            {
                if (PageImageList.Count > 0)
                {
                    // The shown page, ThisPageIndex, is removed together with its thumbnail (Index
                    // ThisPageIndex - 1) and all of its timelines.
                    PageImageList.Remove(PageImageList.Where(c => c.Index == ThisPageIndex - 1).FirstOrDefault());
                    Page page = media.pages.Where(c => c.index == ThisPageIndex).FirstOrDefault();
                    // The following page in list order is looked up before removal, while the page
                    // is still in the list.
                    int nextPageIndex = GetNextPageIndex(page);//要检测下一页
                    media.pages.Remove(page);
                    media.timelines.RemoveAll(c => c.index == ThisPageIndex);
                    // With no page after it, the page before it is shown, or the cover once no
                    // page is left, so the current index always names a page.
                    if (page != null && nextPageIndex == 0)
                    {
                        if (media.pages.Count > 0)
                            nextPageIndex = media.pages.Last().index;
                        else
                            CoverPageClick(sender, e);
                    }
                    // Index 0 means no page to show: ChangeNextPage then does nothing, which is
                    // the case after switching to the cover.
                    ChangeNextPage(nextPageIndex);
                }
            }
            isDoed = true;
        }


        /// <summary>
        /// 智能笔重新连接按钮 点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PenReConnClick(object sender, RoutedEventArgs e)
        {

            // Reconnection runs on a pool thread: disconnect, mark the pen as lost, which stops
            // any recording, then connect again.
            ThreadPool.QueueUserWorkItem(ee =>
              {
                  equilViewModel.DisConnection();
                  IsPenConn = false;
                  equilViewModel.Connection();

              });
        }
        #endregion

        #region 通用方法
        /// <summary>
        /// 获取下一页的index
        /// </summary>
        /// <param name="page"></param>
        /// <returns></returns>
        private int GetNextPageIndex(Page page)
        {
            // Walks the pages in list order and returns the index of the one after the given page.
            // Page indexes start at 1, so 0 means none: the last page, a page not in the list, or
            // null.
            bool isnext = false;
            foreach (var p in Media.pages)
            {
                if (isnext)
                    return p.index;
                if (p == page)
                {
                    isnext = true;
                }
            }
            return 0;
        }

        private void ShowTimerOver()
        {
            // Runs on a pool thread so the ten-second wait does not hold up the caller.
            ThreadPool.QueueUserWorkItem(e =>
            {
                ShowTimeOverValue = 0.55;
                Thread.Sleep(10000);
                ShowTimeOverValue = 0;
            });
        }

        /// <summary>
        /// 检测蓝牙是否打开
        /// </summary>
        private void CheckBlueIsOpen()
        {
        }

        /// <summary>
        /// 智能笔返回数据事件
        /// </summary>
        /// <param name="pointstyle"></param>
        /// <param name="eventString"></param>
        private void PenReceived(PointStyle pointstyle, string eventString)
        {
            // Input is recorded only while recording and only on a page; on the cover (-1) it is
            // dropped.
            if (!IsStart)//没有开始录制
            {

                return;
            }
            if (ThisPageIndex == -1)//正面是封面页
            {
                return;
            }
            // The pen position is published for the view.
            PointLeft = pointstyle.cX;
            PointTop = pointstyle.cY;
            // Every sample is stamped with the current time, overwriting any time the caller set.
            pointstyle.time = CurrentTimeValue;
            System.Diagnostics.Debug.WriteLine("[wkx]点时间:" + pointstyle.time);
            // The kind is matched in lower case; the callers pass Point and Eraser.
            switch (eventString.ToLower())
            {
                case "point":
                    {
                        if (pointstyle.EventType == 1)
                        {
                            // A new stroke clears the redo stack, so undone commands can't be
                            // restored once drawing resumes.
                            if (revokedCommands.Count > 0)
                                revokedCommands.Clear();
                            command = new Command() { start = CurrentTimeValue, Event = eventString, eventArgs = new DetailEventArgs() { points = new List<PointStyle>(), erasers = new List<PointStyle>() } };
                        }
                        // EventType 0 samples are ignored, as are samples that arrive while the
                        // command has no eventArgs.
                        if (command.eventArgs == null || pointstyle.EventType == 0)
                        {
                            return;
                        }
                        System.Diagnostics.Debug.WriteLine("wkx:PenReceived 接收到笔返回的点数据:" + pointstyle.EventType + "--X:" + PointLeft + "--Y:" + PointTop + "+++thisPageIndex:" + ThisPageIndex);
                        // Start, middle and end samples all go into points.
                        command.eventArgs.points.Add(pointstyle);
                        // At the end sample the command gets its end time and is appended to the
                        // page whose index is ThisPageIndex.
                        if (pointstyle.EventType == 3)
                        {
                            if (command.eventArgs.points != null && command.eventArgs.points.Count > 0 && media.pages != null && media.pages.Count > 0)
                            {
                                command.end = CurrentTimeValue;
                                try
                                {
                                    // If no page has that index, FirstOrDefault gives null; the
                                    // exception is caught and the command is only logged, not
                                    // stored.
                                    media.pages.Where(c => c.index == ThisPageIndex).FirstOrDefault().commands.Add(command);
                                }
                                catch
                                {
                                    System.Diagnostics.Debug.WriteLine("wkx:PenReceived 代码出错：317行RecordingViewModel，pages索引出错：" + ThisPageIndex);
                                }
                            }
                        }
                    }
                    break;
                case "eraser":
                    {
                        if (pointstyle.EventType == 1)
                        {
                            if (revokedCommands.Count > 0)
                                revokedCommands.Clear();
                            command = new Command() { start = CurrentTimeValue, Event = eventString, eventArgs = new DetailEventArgs() { points = new List<PointStyle>(), erasers = new List<PointStyle>() } };
                        }
                        if (command.eventArgs == null || pointstyle.EventType == 0)
                        {
                            return;
                        }
                        System.Diagnostics.Debug.WriteLine("wkx:接收到笔返回的点数据橡皮擦:" + pointstyle.EventType + "--X:" + PointLeft + "--Y:" + PointTop + "+++thisPageIndex:" + ThisPageIndex);
                        // Eraser samples go into erasers, with the same start, middle and end
                        // handling as pen points.
                        command.eventArgs.erasers.Add(pointstyle);
                        if (pointstyle.EventType == 3)
                        {
                            if (command.eventArgs.erasers != null && command.eventArgs.erasers.Count > 0 && media.pages != null && media.pages.Count > 0)
                            {
                                command.end = CurrentTimeValue;
                                try
                                {
                                    media.pages.Where(c => c.index == ThisPageIndex).FirstOrDefault().commands.Add(command);
                                }
                                catch
                                {
                                    System.Diagnostics.Debug.WriteLine("代码出错：317行RecordingViewModel，pages索引出错：" + ThisPageIndex);
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 刷新当前页
        /// </summary>
        /// <param name="index"></param>
        private void RefreshPage(int index)
        {
            // An index with no page, such as the cover's -1 when the canvas is resized, leaves
            // the view as it is. A page must have a thumbnail, because that lookup is not checked.
            ThisPageIndex = index;
            // For a missing page the method returns with ThisPageIndex already set to the given
            // index.
            Page page = media.pages.Where(c => c.index == index).FirstOrDefault();
            if (page == null)
            {
                return;
            }
            // The page background becomes the image behind the canvas.
            BackImageSource = new ImageModel() { Image = page.background, Index = index, Thumb = page.background };
            index = index - 1;
            // The thumbnail whose Index is one below the page index takes the page background.
            PageImageList.Where(c => c.Index == index).FirstOrDefault().Thumb = page.background;
            equilViewModel.ChangeDrawed(page);

        }
        /// <summary>
        /// 刷新当前页
        /// </summary>
        public void RefreshCurPage()
        {
            // Redraws the page whose index is stored in thisPageIndex.
            RefreshPage(thisPageIndex);
        }

        /// <summary>
        /// 切换页
        /// </summary>
        /// <param name="index"></param>
        private void ChangePage(int index)
        {
            // index is a thumbnail Index, and the page index is one more; switching to the page
            // already shown does nothing.
            if (index + 1 == ThisPageIndex)
            {
                return;
            }
            index = index + 1;
            ThisPageIndex = index;
            // The timeline is handled after ThisPageIndex changes, so the closed timeline ends and
            // the new one starts at the same time value.
            AddNewTimeline(index, false);
            Page page = media.pages.Where(c => c.index == index).FirstOrDefault();
            if (page == null)
            {
                return;
            }
            BackImageSource = new ImageModel() { Image = page.background, Index = index, Thumb = page.background };
            index = index - 1;
            PageImageList.Where(c => c.Index == index).FirstOrDefault().Thumb = page.background;
            equilViewModel.ChangeDrawed(page);
        }

        /// <summary>
        /// 改变数据下一页
        /// </summary>
        /// <param name="index"></param>
        private void ChangeNextPage(int index)
        {
            // Unlike ChangePage, index is already a page index; 0 means no page, so nothing
            // changes.
            if (index == 0)
                return;
            ThisPageIndex = index;
            AddNewTimeline(index, false);
            Page page = media.pages.Where(c => c.index == index).FirstOrDefault();
            if (page == null)
            {
                return;
            }
            BackImageSource = new ImageModel() { Image = page.background, Index = index, Thumb = page.background };
            PageImageList.Where(c => c.Index == index - 1).FirstOrDefault().Thumb = page.background;
            equilViewModel.ChangeDrawed(page);
        }

        /// <summary>
        /// 添加新页
        /// </summary>
        /// <param name="model"></param>
        private void AddPage(ImageModel model)
        {
            // The thumbnail is added first; the page gets index model.Index + 1, the pen control's
            // size, and the image as background and thumb.
            PageImageList.Add(model);
            if (Media.pages == null)
                Media.pages = new List<Page>();
            Media.pages.Add(new Page() { commands = new List<Command>(), height = (int)equilViewModel.Height, width = (int)equilViewModel.Width, background = model.Image, index = int.Parse(model.Index.ToString()) + 1, type = 1, orientation = 0, thumb = model.Image });
            // Switching to the new page also opens its timeline when recording.
            ChangePage(model.Index);
            isDoed = true;
        }

        /// <summary>
        /// 添加新时间文件时调用
        /// </summary>
        /// <param name="index"></param>
        private void AddNewTimeline(int index, bool IsSave = false)
        {
            // Index 0 names no page, so timelines are left alone.
            if (index == 0) return;
            // Outside recording, page switches leave timelines alone; a save always goes on.
            if (!IsStart && !IsSave)//是否开始录制
                return;
            // The open timeline ends now and is stored. Example: page 1 shown from 0 and page 2
            // chosen at 5000 stores page 1's timeline from 0 to 5000 and opens page 2's at 5000.
            if (timeline != null && timeline.handle != null)
            {
                timeline.end = CurrentTimeValue;
                media.timelines.Add(timeline);
            }
            // The save closes the open timeline and opens none, so it is let go here and not
            // added again by the next save or page change.
            if (IsSave)
                timeline = null;
            // A save only closes. Otherwise no timeline is opened if the page already has one that
            // starts and ends at 0.
            if (IsSave || media.timelines.Where(c => c.index == index && c.start == 0 && c.end == 0).FirstOrDefault() != null)
            {
                return;
            }
            string handle = "New";
            // A page shown before gets Flip, a first visit New; in the example, going back to page
            // 1 at 9000 opens a Flip timeline from 9000.
            if (media.timelines.Where(c => c.index == index).FirstOrDefault() != null)
                handle = "Flip";
            timeline = new Timeline() { page = index, handle = handle, index = index, start = CurrentTimeValue };
        }

        /// <summary>
        /// 设置某页的背景
        /// </summary>
        /// <param name="path"></param>
        private void SetPageBackGround(string path)
        {
            // Does nothing before any page exists or while the cover is shown, since no page has
            // index -1.
            if (Media.pages == null)
            { return; }
            Page page = media.pages.Where(c => c.index == ThisPageIndex).FirstOrDefault();
            if (page == null)
            {
                return;
            }
            page.background = path;
            BackImageSource = new ImageModel() { Image = page.background, Index = page.index, Thumb = page.background };
            // The thumbnail at Index ThisPageIndex - 1 shows the new background too.
            PageImageList.Where(c => c.Index == ThisPageIndex - 1).FirstOrDefault().Thumb = page.background;
        }
        #endregion
    }
}
