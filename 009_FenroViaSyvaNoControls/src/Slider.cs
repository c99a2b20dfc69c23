using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Media;

namespace FenroVia.SyvaNo.Controls
{
    /// <summary>
    /// 自定义一个幻灯片控件
    /// 该控件拥有以下特性
    /// 1.作为面板存在，可以容纳多个Item
    /// 2.Item横向等间距排列，且数量小于控件空间将居中排列
    /// 3.可以通过功能函数实现页面切换效果[变量绑定导致的动画不生效的问题]
    /// </summary>
    public class Slider : Canvas
    {
        /// <summary>
        /// item高度
        /// </summary>
        public double itemHeight {
            get { return (double)GetValue(itemHeightProperty); }
            set { SetValue(itemHeightProperty, value); }
        }

        /// <summary>
        /// item宽度
        /// </summary>
        public double itemWidth
        {
            get { return (double)GetValue(itemWidthProperty); }
            set { SetValue(itemWidthProperty, value); }
        }

        public static readonly DependencyProperty itemHeightProperty =
            DependencyProperty.Register("itemHeight", typeof(double), typeof(Slider), new PropertyMetadata((double)0));

        public static readonly DependencyProperty itemWidthProperty =
            DependencyProperty.Register("itemWidth", typeof(double), typeof(Slider), new PropertyMetadata((double)0));

        /// <summary>
        /// 通过动画进入下一页
        /// </summary>
        public void GoNext() {
            // Index stops at the last page counted by ArrangeOverride, but Go still runs, so
            // pressing at the end replays an animation to the same spot.
            if (index < page - 1) {
                index++;
            }
            Go();
        }

        /// <summary>
        /// 通过动画进入上一页
        /// </summary>
        public void GoBefore() {
            if (index > 0) {
                index--;
            }
            Go();
        }

        /// <summary>
        /// 中间环节函数
        /// </summary>
        private void Go()
        {
            // Target X is minus one viewport width per page, so page 2 with a 400 wide viewport
            // slides to -800. The 0.3 ratios ease the start and end of the 500 ms slide.
            DoubleAnimation ani = new DoubleAnimation(-1 * index * viewport.Width, TimeSpan.FromMilliseconds(500));
            ani.AccelerationRatio = 0.3;
            ani.DecelerationRatio = 0.3;
            //给新的TranslateTransform添加动画
            transform.BeginAnimation(TranslateTransform.XProperty, ani);

        }


        /// <summary>
        /// 重写的测量方法
        /// </summary>
        /// <param name="constraint">外部框架建议的大小</param>
        /// <returns>控件期望的大小</returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Zero itemWidth makes this division infinite, so itemWidth must be set before layout.
            // A page narrower than one item still holds one item.
            var cross = Math.Max(1, Math.Floor(constraint.Width / itemWidth));//一行item数目
            var lines = 1;//行数
            // Width is whole viewport widths per page at one row per page, as ArrangeOverride
            // places them: 30 items, 10 per row, gives ceil(30/10)=3 pages, 3 × constraint width.
            Size size = new Size(Math.Ceiling(InternalChildren.Count / (cross * lines)) * constraint.Width, constraint.Height);
            var lastsize = new Size((size.Width) * InternalChildren.Count, constraint.Height);

            foreach (UIElement child in InternalChildren)
            {
                child.Measure(new Size(itemWidth, itemHeight));//测量item的量
            }

            // Only extent and viewport are kept between passes; ArrangeOverride reads viewport, so
            // Measure must run first.
            if (lastsize != extent)
            {
                extent = size;
            }

            if (viewport != constraint)
            {
                viewport = constraint;
            }
            return size;
        }

        /// <summary>
        /// 重写的子元素排列方法
        /// </summary>
        /// <param name="arrangeSize">建议的空间，通常是measure中返回的大小</param>
        /// <returns>返回的大小将用于摆放元素</returns>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            int cross = Math.Max(1, (int)Math.Floor(viewport.Width / itemWidth));
            // Page count here uses one row per page, as in MeasureOverride, and it caps GoNext.
            page = (int)Math.Ceiling(((decimal)InternalChildren.Count / cross));
            int pages = 0;
            try
            {
                for (int i = 0; i < InternalChildren.Count; i++)
                {
                    if (i % cross == 0)
                    {
                        // Each new page starts after cross items; offset shifts by a viewport
                        // width, plus half the leftover width to centre the row.
                        if (i > 0) pages++;
                    }
                    InternalChildren[i].Arrange(new Rect(
                        itemWidth * (i - pages * cross) + viewport.Width * pages + (viewport.Width - cross * itemWidth)/2
                        ,0, itemWidth, itemHeight));
                }
            }
            catch (ArgumentOutOfRangeException ex) { }

            return arrangeSize;
        }



        private double x;//测试变量
        private int page;//页数
        private int index;//当前指向
        Size extent = new Size();//滚动的范围
        Size viewport = new Size();
        private TranslateTransform transform;//平移变换
        TranslateTransform translate = new TranslateTransform();

        /// <summary>
        /// The paging animation targets the second transform, so only it must stay assigned as
        /// RenderTransform.
        /// </summary>
        public Slider()
        {
            //先设置最初的TranslateTransform
            RenderTransform = translate;
            //再换成用于翻页动画的TranslateTransform
            RenderTransform = transform= new TranslateTransform();
        }
    }

}
