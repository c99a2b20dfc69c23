/*
 * Plays an unpacked lesson by keeping three clocks in step: a MediaPlayer for the mp3, a Stopwatch
 * offset by startValue for the lesson time, and a 40 ms DispatcherTimer that redraws through
 * ShowAt. Open turns the lesson into a time-sorted queue of pen and eraser points for all pages, a
 * filtered list of timelines and a table of decoded backgrounds. ShowAt picks the page for a time,
 * and clears and rescans the queue when the page changes or a rebuild is asked for. It then draws
 * that page's points up to the time onto a hidden InkCanvas, whose Strokes the view shows. Seeking
 * goes through ChangePlayValue and playing through IsPlay and Resume; both do nothing until Open
 * has set media. Resume also waits while the mp3 is still opening, and Player_MediaReady starts it
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using FenroVia.MicroFile.Structure;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.IViewModels;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.ViewModels.MvvmFrame;
using Page = FenroVia.SyvaNo.Models.Page;

namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// 微课播放引擎（PlayerViewModel与FullscreenPlayViewModel共用）
    /// 播放解压后的wkx：声音由MediaPlayer播放media_resources.mp3，
    /// 笔迹按时间从播音点队列画到Strokes上，页面按timelines切换。
    /// 视图以Viewbox包一个InkCanvas，绑定Strokes、BackImage、PageWidth、PageHeight。
    /// </summary>
    public class PlayViewModelBase : ViewModelBase, IPlayerViewModel
    {
        #region 字段

        /// <summary>
        /// 声音
        /// </summary>
        private MediaPlayer player = new MediaPlayer();

        /// <summary>
        /// 播放时钟（毫秒 = startValue + 已走时间）
        /// </summary>
        private Stopwatch watch = new Stopwatch();
        /// <summary>
        /// The lesson time, in milliseconds, at which watch was last restarted. Timer_Tick adds the
        /// elapsed time to it, so after a seek to 12000 and 500 ms of play the clock reads 12500.
        /// </summary>
        private double startValue;
        /// <summary>
        /// Each tick only processes the points that fell due since the last tick, because next is
        /// kept between ticks.
        /// </summary>
        private DispatcherTimer timer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(40) };

        /// <summary>
        /// 画笔迹用的画布（不显示，视图绑定它的Strokes）
        /// </summary>
        private InkCanvas surface = new InkCanvas();
        /// <summary>
        /// Draw sends pen points through this object; the constructor points its inkCanv at
        /// surface.
        /// </summary>
        private InkCanvasStrokes ink = new InkCanvasStrokes();

        /// <summary>
        /// Null while no lesson is open: ChangePlayValue and Resume return early on it, and Open
        /// clears it before it starts loading.
        /// </summary>
        private Media media;
        /// <summary>
        /// Kept so that TakeOver can reopen the same unpacked folder in another instance.
        /// </summary>
        private string lessonDir;
        /// <summary>
        /// Only timelines with end &gt; start, sorted by start; PageAt reads them.
        /// </summary>
        private List<Timeline> timelines;
        /// <summary>
        /// Keyed by background file name, with one decoded image for each distinct name.
        /// </summary>
        private Dictionary<string, ImageSource> images;
        private ImageSource cover;

        /// <summary>
        /// 所有页的点按时间排好的播音队列，next为下一个未画的点
        /// </summary>
        private List<PlayPoint> points;
        /// <summary>
        /// Index of the first queued point not yet processed. It only moves forward between
        /// rebuilds, so earlier points are looked at again only after ShowAt resets it to 0.
        /// </summary>
        private int next;
        /// <summary>
        /// Null while the cover is shown. PageAt gives null when no page matches the timeline's
        /// page index.
        /// </summary>
        private Page shownPage;

        /// <summary>
        /// mp3已交给MediaPlayer但还没打开，时钟等它打开再走
        /// </summary>
        private bool audioPending;

        private bool isPlay;
        private bool isFull;
        private double currentTimeValue;
        private double totalTimeValue;
        private double volumeValue = 0.5;
        private ImageSource backImage;
        private double pageWidth;
        private double pageHeight;

        #endregion

        /// <summary>
        /// MediaOpened and MediaFailed share one handler, so a file that fails to open also ends
        /// the wait for audio.
        /// </summary>
        public PlayViewModelBase()
        {
            ink.inkCanv = surface;
            player.Volume = volumeValue;
            player.MediaOpened += Player_MediaReady;
            player.MediaFailed += Player_MediaReady;
            timer.Tick += Timer_Tick;
        }

        #region 事件

        /// <summary>
        /// 全屏事件
        /// </summary>
        public event EventHandler OnIsFullChecked;

        /// <summary>
        /// 退出全屏事件
        /// </summary>
        public event EventHandler UnIsFullChecked;

        #endregion

        #region 属性

        /// <summary>
        /// 播放/暂停
        /// </summary>
        public bool IsPlay
        {
            get { return isPlay; }
            // Setting true always calls Resume, even when the value was already true, and Resume
            // realigns the voice to currentTimeValue. Setting false keeps currentTimeValue, so the
            // next play continues from the same point.
            set
            {
                isPlay = value;
                OnPropertyChanged("IsPlay");
                if (value)
                {
                    Resume();
                }
                else
                {
                    timer.Stop();
                    watch.Stop();
                    player.Pause();
                }
            }
        }

        /// <summary>
        /// 全屏：设为true触发OnIsFullChecked，设为false触发UnIsFullChecked
        /// </summary>
        public bool IsFull
        {
            get { return isFull; }
            // The matching event is raised on every set, even when the value does not change.
            set
            {
                isFull = value;
                OnPropertyChanged("IsFull");
                EventHandler handler = value ? OnIsFullChecked : UnIsFullChecked;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// 当前播放时间（毫秒），设置即跳转
        /// </summary>
        public double CurrentTimeValue
        {
            get { return currentTimeValue; }
            // Setting the value seeks through ChangePlayValue, which clamps it, so reading it back
            // can give a different number from the one set.
            set { ChangePlayValue(value); }
        }

        /// <summary>
        /// 微课总时长（毫秒）
        /// </summary>
        public double TotalTimeValue
        {
            get { return totalTimeValue; }
            private set
            {
                totalTimeValue = value;
                OnPropertyChanged("TotalTimeValue");
            }
        }

        /// <summary>
        /// 音量（0-1）
        /// </summary>
        public double VolumeValue
        {
            get { return volumeValue; }
            set
            {
                volumeValue = value;
                player.Volume = value;
                OnPropertyChanged("VolumeValue");
            }
        }

        /// <summary>
        /// 当前页的笔迹
        /// </summary>
        public StrokeCollection Strokes
        {
            // ShowAt clears this collection and never replaces it, so a view bound to it once
            // keeps seeing the current strokes.
            get { return surface.Strokes; }
        }

        /// <summary>
        /// 当前页的背景（封面时为mthumbs.png）
        /// </summary>
        public ImageSource BackImage
        {
            get { return backImage; }
            private set
            {
                backImage = value;
                OnPropertyChanged("BackImage");
            }
        }

        /// <summary>
        /// 录制时画布的宽（点的坐标以它为准）
        /// </summary>
        public double PageWidth
        {
            get { return pageWidth; }
            private set
            {
                pageWidth = value;
                OnPropertyChanged("PageWidth");
            }
        }

        /// <summary>
        /// 录制时画布的高
        /// </summary>
        public double PageHeight
        {
            get { return pageHeight; }
            private set
            {
                pageHeight = value;
                OnPropertyChanged("PageHeight");
            }
        }

        #endregion

        #region 方法

        /// <summary>
        /// 跳转到time（毫秒）：页面和笔迹重建到该时刻，声音跳到该处
        /// </summary>
        public void ChangePlayValue(double time)
        {
            if (media == null)
            {
                return;
            }
            // Clamped into the lesson. With a total of 60000, a request of 70000 becomes 60000 and
            // a request of -300 becomes 0.
            time = Math.Max(0, Math.Min(time, TotalTimeValue));
            // Going back means undrawing, so the page is drawn again from its first point.
            ShowAt(time, time < currentTimeValue);
            // While paused, only the picture moves; the player position is set at the next Resume.
            if (isPlay)
            {
                Resume();
            }
        }

        /// <summary>
        /// 打开解压在dir（以"\"结尾）中的微课，停在0处
        /// </summary>
        protected void Open(Media lesson, string dir)
        {
            // Cleared first, so a lesson that fails to open leaves no half-built player behind.
            media = null;
            // Backgrounds are decoded once here, so a missing file fails the opening, not a page
            // flip during playback.
            images = lesson.pages.Select(p => p.background).Distinct().ToDictionary(f => f, f => LoadImage(dir + "resources\\" + f));
            // The cover is decoded the same way, so mthumbs.png must also be present for the
            // opening to succeed.
            cover = LoadImage(dir + "mthumbs.png");
            // Zero-length timelines (such as the cover one closed at the first page) never show.
            timelines = lesson.timelines.Where(c => c.end > c.start).OrderBy(c => c.start).ToList();
            // Every point of every page, in time order; weight keeps the recorded order for
            // points with the same time.
            points = new List<PlayPoint>();
            // Each point keeps the index of its page, so ShowAt can skip the points of other pages
            // while it walks the shared queue.
            foreach (Page page in lesson.pages)
            {
                // Commands are ordered by start before they are flattened, so the running weight
                // follows command order.
                foreach (Command command in page.commands.OrderBy(c => c.start))
                {
                    // The weight is points.Count at the moment of adding, that is 0, 1, 2 and so
                    // on. Within one command, all of its pen points come before its eraser points.
                    command.eventArgs.points.ForEach(p => points.Add(new PlayPoint() { PageIndex = page.index, Point = p, weight = points.Count, eventString = "Point" }));
                    command.eventArgs.erasers.ForEach(p => points.Add(new PlayPoint() { PageIndex = page.index, Point = p, weight = points.Count, eventString = "Eraser" }));
                }
            }
            // Ties on time keep insertion order. Two points at 1000 ms with weights 3 and 7 are
            // drawn 3 first, then 7.
            points = points.OrderBy(c => c.Point.time).ThenBy(c => c.weight).ToList();
            // Set only after everything above has succeeded, so an exception while decoding or
            // sorting leaves media null.
            media = lesson;
            lessonDir = dir;
            // The first page's size is used for the whole lesson; the other pages' sizes are not
            // read.
            PageWidth = media.pages[0].width;
            PageHeight = media.pages[0].height;
            TotalTimeValue = media.duration;
            // Shows the page or cover at time 0 with its 0 ms points before the audio starts
            // loading.
            ShowAt(0, true);

            string audio = dir + "media\\media_resources.mp3";
            // Without an mp3, audioPending stays false, so the drawing plays on the clock at once
            // with no voice.
            audioPending = File.Exists(audio);
            if (audioPending)
            {
                // MediaPlayer.Open returns before the file is open; MediaOpened or MediaFailed
                // later clears audioPending.
                player.Open(new Uri(audio));
            }
        }

        /// <summary>
        /// 从另一个播放器接着播放它的微课（位置、音量、播放状态），并暂停那一个
        /// </summary>
        protected void TakeOver(PlayViewModelBase source)
        {
            if (source.media == null)
            {
                return;
            }
            // This decodes the backgrounds again from the source's folder, so that folder must
            // still exist.
            Open(source.media, source.lessonDir);
            VolumeValue = source.VolumeValue;
            // The seek comes before the play state, so Resume (now or after the mp3 opens) starts
            // from the time that was taken over.
            ChangePlayValue(source.CurrentTimeValue);
            // Read before pausing the source, because setting source.IsPlay to false changes it.
            bool play = source.IsPlay;
            source.IsPlay = false;
            IsPlay = play;
        }

        /// <summary>
        /// 停止播放并释放声音文件，IsPlay和当前时间保持不变
        /// </summary>
        protected void CloseLesson()
        {
            // Media is kept, so the last picture stays and seeks still redraw it.
            timer.Stop();
            watch.Stop();
            player.Close();
            audioPending = false;
        }

        /// <summary>
        /// 从当前时间开始走时钟和声音（到末尾时从头开始）
        /// </summary>
        private void Resume()
        {
            if (media == null || audioPending)
            {
                // Player_MediaReady resumes once the mp3 is open.
                return;
            }
            // A play at or past the end starts again from 0 with a rebuild. This is the case after
            // Timer_Tick has stopped at TotalTimeValue.
            if (currentTimeValue >= TotalTimeValue)
            {
                ShowAt(0, true);
            }
            // The voice is set to the drawing time on every resume. After that the two run
            // separately, the drawing on watch and the voice on the player.
            player.Position = TimeSpan.FromMilliseconds(currentTimeValue);
            player.Play();
            startValue = currentTimeValue;
            watch.Restart();
            timer.Start();
        }

        private void Player_MediaReady(object sender, EventArgs e)
        {
            // A failed mp3 still lets the drawing play on the clock, without voice.
            audioPending = false;
            // Starts only if play was asked for while waiting. PlayNew, for example, sets IsPlay
            // right after Open, while the mp3 is usually still opening.
            if (isPlay)
            {
                Resume();
            }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // The lesson time comes from the stopwatch, not from player.Position.
            double time = startValue + watch.Elapsed.TotalMilliseconds;
            // At the end the final state is drawn and IsPlay is set to false, which stops the
            // timer, watch and player. Because currentTimeValue now equals TotalTimeValue, the
            // next play restarts from 0.
            if (time >= TotalTimeValue)
            {
                ShowAt(TotalTimeValue, false);
                IsPlay = false;
                return;
            }
            ShowAt(time, false);
        }

        /// <summary>
        /// 显示time时刻的页面，画出该页到time为止的点；rebuild为true或换页时先清空重画
        /// </summary>
        private void ShowAt(double time, bool rebuild)
        {
            Page page = PageAt(time);
            // A page change or rebuild clears the strokes and rescans from the first point. A seek
            // back from 30000 to 10000 on the same page therefore redraws the points up to 10000,
            // while a forward seek keeps the strokes and continues from next.
            if (rebuild || page != shownPage)
            {
                shownPage = page;
                BackImage = page == null ? cover : images[page.background];
                Strokes.Clear();
                next = 0;
            }
            // The loop walks the points of every page but draws only those of the shown page. On
            // the cover nothing is drawn, yet next still advances past the due points.
            while (next < points.Count && points[next].Point.time <= time)
            {
                if (page != null && points[next].PageIndex == page.index)
                {
                    Draw(points[next]);
                }
                next++;
            }
            currentTimeValue = time;
            OnPropertyChanged("CurrentTimeValue");
        }

        /// <summary>
        /// time时刻显示的页：开始时间不晚于time的最后一条timeline的页，没有页时为null（封面）
        /// </summary>
        private Page PageAt(double time)
        {
            // Uses the last timeline that starts at or before time, and the first timeline before
            // any has started. With timelines starting at 0 for page 1 and 5000 for page 2, time
            // 7000 gives page 2; if the first starts at 2000, time 1000 still gives its page.
            Timeline line = timelines.LastOrDefault(c => c.start <= time) ?? timelines.FirstOrDefault();
            if (line == null)
            {
                // With no timelines at all, the first page is shown the whole time.
                return media.pages[0];
            }
            return media.pages.FirstOrDefault(c => c.index == line.page);
        }

        /// <summary>
        /// 画一个点，与录制时相同：落笔开新笔迹，移动/抬笔接着画；橡皮擦去上一个擦除点到此点经过的墨迹
        /// </summary>
        private void Draw(PlayPoint playPoint)
        {
            PointStyle p = playPoint.Point;
            if (playPoint.eventString == "Eraser")
            {
                // The eraser's size comes from the pen size of each eraser point.
                surface.EraserShape = new EllipseStylusShape(p.PenSize, p.PenSize);
                // The first point of an erase carries the end of the previous erase as its p
                // point, so only its own position is erased.
                Point from = p.EventType == 1 ? new Point(p.cX, p.cY) : new Point(p.pX, p.pY);
                surface.Strokes.Erase(new[] { from, new Point(p.cX, p.cY) }, surface.EraserShape);
            }
            else if (p.EventType == 1)
            {
                // A pen-down point sets the colour parsed from penColor and the pen size before
                // starting a stroke at its position.
                ink.SetPen((Color)ColorConverter.ConvertFromString(p.penColor), p.PenSize);
                ink.OpenRender(new Point(p.cX, p.cY), p.NewPress);
            }
            else
            {
                // Every other pen event continues the open stroke.
                ink.DrawNewLine(p);
            }
        }

        private static ImageSource LoadImage(string file)
        {
            // OnLoad reads the file at once and releases it, so the temp folder stays deletable.
            BitmapImage image = new BitmapImage();
            image.BeginInit();
            // The file must exist here; EndInit with OnLoad reads it at once and throws if it
            // cannot.
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(file);
            image.EndInit();
            return image;
        }

        #endregion
    }
}
