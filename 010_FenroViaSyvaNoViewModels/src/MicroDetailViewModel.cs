/*
 * Builds the detail view of one assigned micro-lesson. LoadDetail fetches the assignment from the
 * server and turns each student record into a MicroWorkModel row and each lesson into a
 * WkxItemClass tile. It then passes the server's finished, part-finished and unfinished counts to
 * InitCompleteModel, which works out the percentages. Most properties raise PropertyChanged for
 * WPF binding, while the two collections are cleared and refilled in place. Button handlers pass
 * clicks outward through two events or clear MainWindowViewModel.Interaction.MainContextState.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenroVia.SyvaNo.Models;
using FenroVia.SyvaNo.Controls;
using FenroVia.SyvaNo.IViewModels;
using System.Windows;
using System.Windows.Input;
using FenroVia.SyvaNo.DataHandler;
using FenroVia.SyvaNo.Helpers;
using Microsoft.Win32;
namespace FenroVia.SyvaNo.ViewModels
{
    /// <summary>
    /// The collection properties and PiechartData do not raise PropertyChanged when replaced, so
    /// views follow them through the collections' own change events; this is why LoadDetail empties
    /// and refills them instead of assigning new ones.
    /// </summary>
    public class MicroDetailViewModel : INotifyPropertyChanged, IMicroDetailViewModel
    {
        /// <summary>
        /// A single slot shared by every instance, in the same style as the
        /// MainWindowViewModel.Interaction used by the handlers below.
        /// </summary>
        public static MicroDetailViewModel Interaction;
        /// <summary>
        /// A notifying holder for three counts plus one pie-chart model per category; each setter
        /// stores the value and then raises PropertyChanged with its own property name.
        /// InitCompleteModel writes the outer view model's count and percentage properties, not
        /// this class.
        /// </summary>
        public class CompleteModel : INotifyPropertyChanged
        {
            public event PropertyChangedEventHandler PropertyChanged;
            protected virtual void OnPropertyChanged(String propertyName)
            {
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

            private int completied;
            private int completing;
            private int noComplete;
            private PieChartModel completiedPie;
            private PieChartModel completingPie;
            private PieChartModel noCompletePie;

            public int Completied
            {
                get { return completied; }
                set { completied = value; OnPropertyChanged("Completied"); }
            }
            public int Completing
            {
                get { return completing; }
                set { completing = value; OnPropertyChanged("Completing"); }
            }
            public int NoComplete
            {
                get { return noComplete; }
                set { noComplete = value; OnPropertyChanged("NoComplete"); }
            }
            public PieChartModel CompletiedPie
            {
                get { return completiedPie; }
                set { completiedPie = value; OnPropertyChanged("CompletiedPie"); }
            }
            public PieChartModel CompletingPie
            {
                get { return completingPie; }
                set { completingPie = value; OnPropertyChanged("CompletingPie"); }
            }
            public PieChartModel NoCompletePie
            {
                get { return noCompletePie; }
                set { noCompletePie = value; OnPropertyChanged("NoCompletePie"); }
            }
        }

        private ArrangementedViewModel arrangemented;		//返回微课详情的微课列表
        private ArrangementedModel microInfo;
        private string title;
        private string comment;		//报送评价
        private ObservableCollection<MicroWorkModel> microWorkModelList;	//报送情况
        private CompleteModel model;
        /// <summary>
        /// Exposed with change notification only; no code in this class reads it.
        /// </summary>
        private bool isSourceChange;

        private double _completedPrecent;

        /// <summary>
        /// Holds a value from 0 to 100, rounded to two decimals by InitCompleteModel; it is 0 when
        /// there are no people.
        /// </summary>
        public double CompletedPrecent
        {
            get { return _completedPrecent; }
            set
            {
                _completedPrecent = value;
                this.OnPropertyChanged("CompletedPrecent");
            }
        }
        private double _partCompletedPrecent;

        public double PartCompletedPrecent
        {
            get { return _partCompletedPrecent; }
            set
            {
                _partCompletedPrecent = value;
                this.OnPropertyChanged("PartCompletedPrecent");
            }
        }
        private double _unCompletePrecent;

        public double UnCompletedPrecent
        {
            get { return _unCompletePrecent; }
            set
            {
                _unCompletePrecent = value;
                this.OnPropertyChanged("UnCompletedPrecent");
            }
        }

        /// <summary>
        /// The raw counts behind the three percentages, set by InitCompleteModel before the
        /// percentages are computed.
        /// </summary>
        private int _unCompletedNum;
        public int UnCompletedNum
        {
            get { return _unCompletedNum; }
            set { _unCompletedNum = value; this.OnPropertyChanged("UnCompletedNum");}
        }
        private int _partCompletedNum;
        public int PartCompletedNum
        {
            get { return _partCompletedNum; }
            set { _partCompletedNum = value; this.OnPropertyChanged("PartCompletedNum"); }
        }
        private int _completedNum;
        public int CompletedNum
        {
            get { return _completedNum; }
            set { _completedNum = value; this.OnPropertyChanged("CompletedNum"); }
        }

        public ArrangementedViewModel Arrangemented
        {
            get { return arrangemented; }
            set
            {
                arrangemented = value;
                OnPropertyChanged("Arrangemented");
            }
        }
        public ArrangementedModel MicroInfo
        {
            get { return microInfo; }
            set
            {
                microInfo = value;
                OnPropertyChanged("MicroInfo");
            }
        }
        public string Title
        {
            get { return title; }
            set
            {
                title = value;
                OnPropertyChanged("Title");
            }
        }

        public string Comment
        {
            get { return comment; }
            set
            {
                comment = value;
                OnPropertyChanged("Comment");
            }
        }

        /// <summary>
        /// Both this and SendCommentVisibility start Collapsed and change only when something
        /// assigns them.
        /// </summary>
        private Visibility toolTipVisibility = Visibility.Collapsed;
        public Visibility ToolTipVisibility
        {
            get { return toolTipVisibility; }
            set {
                toolTipVisibility = value;
                OnPropertyChanged("ToolTipVisibility");
            }
        }

        private Visibility sendCommentVisibility = Visibility.Collapsed;
        public Visibility SendCommentVisibility
        {
            get { return sendCommentVisibility; }
            set
            {
                sendCommentVisibility = value;
                OnPropertyChanged("SendCommentVisibility");
            }
        }

        private ObservableCollection<PieChartModel> piechartData = new ObservableCollection<PieChartModel>();
        public ObservableCollection<PieChartModel> PiechartData
        {
            get { return piechartData; }
            set { piechartData = value; }
        }

        public ObservableCollection<MicroWorkModel> MicroWorkModelList
        {
            get { return microWorkModelList; }
            set { microWorkModelList = value; }
        }

        private ObservableCollection<WkxItemClass> microModels;
        public ObservableCollection<WkxItemClass> MicroModels
        {
            get { return microModels; }
            set { microModels = value; }
        }

        public CompleteModel CompleteModelModel
        {
            get { return model; }
            set { model = value; OnPropertyChanged("CompleteModelModel"); }
        }
        public bool IsSourceChange
        {
            get { return isSourceChange; }
            set { isSourceChange = value; OnPropertyChanged("IsSourceChange"); }
        }

        /// <summary>
        /// Creating both collections here means LoadDetail's Clear() calls never meet null.
        /// </summary>
        public MicroDetailViewModel()
        {
            MicroModels = new ObservableCollection<WkxItemClass>();
            MicroWorkModelList = new ObservableCollection<MicroWorkModel>();
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised with the clicked row's MicroWorkModel; MicroShow_Click below raises the other
        /// event with the whole lesson collection.
        /// </summary>
        public event EventHandler<MicroItemEventArgs> OnMicroSendCommentButtonClick;//微课报送评论点击
        public event EventHandler<MicroItemEventArgs> OnMicroShowButtonClick;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 计算完成情况饼图的数据
        /// </summary>
        public void InitCompleteModel(int completied, int completing, int nocompltet)
        {
            // The total is a double so the divisions below are floating point. With counts 3, 1, 0
            // the total is 4, giving 75, 25 and 0. With 1, 1, 1 each share rounds to 33.33, so the
            // three can add up to 99.99 rather than 100.
            double totalPeople = completied + completing + nocompltet;
            CompletedNum = completied;
            PartCompletedNum = completing;
            UnCompletedNum = nocompltet;
            // A zero total takes the else branch, which avoids the NaN that 0 / 0.0 would produce.
            if (totalPeople > 0) 
            {
                CompletedPrecent = Math.Round(completied * 100 / totalPeople, 2);
                PartCompletedPrecent = Math.Round(completing * 100 / totalPeople, 2);
                UnCompletedPrecent = Math.Round(nocompltet * 100 / totalPeople, 2);
            }
            else
            {
                CompletedPrecent = 0;
                PartCompletedPrecent = 0;
                UnCompletedPrecent = 0;
            }
        }

        public void MicroShow_Click(object sender, RoutedEventArgs e)
        {
            // Handlers receive the same collection instance that LoadDetail fills, not a snapshot
            // of it.
            OnMicroShowButtonClick(this, new MicroItemEventArgs()
            {
                Modelobj = MicroModels
            });
        }

        public void Window_DragMove(object sender, MouseButtonEventArgs e)
        {
            // GetWindow finds the window hosting the sender. WPF's DragMove only works while the
            // left mouse button is held down, so this handler belongs on a left-button-down event.
            var window = System.Windows.Window.GetWindow(sender as DependencyObject);
            if (window != null)
                window.DragMove();
        }

        public void CommentButton_MouseDown(object sender, RoutedEventArgs e)
        {
            // The sender must be an element whose DataContext is a MicroWorkModel, such as a
            // button inside a row template; any other DataContext makes the cast throw.
            var item = (MicroWorkModel)(sender as FrameworkElement).DataContext;
            OnMicroSendCommentButtonClick(this, new MicroItemEventArgs()
            {
                Modelobj = item
            });
        }

        public void ReturnButton_Click(object sender, RoutedEventArgs e)
        {
            // LoadDetail clears the same flag when its fetch fails.
            MainWindowViewModel.Interaction.MainContextState = false;
        }

        public void LoadDetail(ArrangementedViewModel arrangemented, ArrangementedModel model)
        {
            // Clearing first stops a reload from adding to the previous lesson's rows; if the
            // fetch fails, both lists stay empty.
            MicroModels.Clear();
            MicroWorkModelList.Clear();
            string Detail = MicroHandlers.GetAArrangedMicro(model.MicroUUId, model.ClassId);
            var detailResult = JsonHelper.JsonSerializer<JsonResultModel<FenroVia.SyvaNo.Models.MicroInfo.DetailMicro.Root>>(Detail);
            // When the reply cannot be parsed or its result is not "0", the method returns early,
            // and Arrangemented and MicroInfo keep their previous values.
            if (detailResult == null || detailResult.result != "0")
            {
                MainWindowViewModel.Interaction.MainContextState = false;
                return;
            }
            var rootMicroInfo = detailResult.data;
            foreach (var item in rootMicroInfo.recordList)
            {
                MicroWorkModel microModel = new MicroWorkModel()
                {
                    Name = item.userName,
                    RecordItem = item
                };
                // finishedFlag maps to a three-state value: "1" gives true, "2" gives null (partly
                // done), and anything else, including null, gives false.
                if (item.finishedFlag == "1")
                    microModel.IsComplete = true;
                else if (item.finishedFlag == "2")
                    microModel.IsComplete = null;
                else
                    microModel.IsComplete = false;
                if (microModel.IsComplete == true)
                {
                    // On unparseable text TryParse leaves DateTime.MinValue; only rows marked
                    // complete get a completion time at all.
                    DateTime CompleteTime = DateTime.MinValue;
                    DateTime.TryParse(item.finishedDate, out CompleteTime);
                    microModel.CompleteTime = CompleteTime;
                }
                // HasComment is set only for non-empty reviews, so rows without a review keep the
                // model's default.
                if (!string.IsNullOrEmpty(item.reviews))
                {
                    microModel.HasComment = true;
                    microModel.Comment = item.reviews;
                }
                MicroWorkModelList.Add(microModel);
            }
            
            // UserIco comes from the logged-in user, not from the lesson. An empty lessonLength
            // shows "00:00"; otherwise int.Parse must succeed, and a non-numeric value throws out
            // of LoadDetail after the student rows have already been added.
            foreach(var item in model.MicroList){
                MicroModels.Add(new WkxItemClass()
                {
                    Title = item.title,
                    UserIco= LoginUserModel.User.UserIcon,
                    Id= item.id,
                    ThumbUrl=item.thumbUrl,
                    Subject=item.subjectName,
                    Time=string.IsNullOrEmpty(item.lessonLength)?"00:00":WkxFilesHelper.GetTimeString(int.Parse(item.lessonLength))
                });
            }
            // The chart figures use the server's summary counts, not a count of the rows built
            // above.
            InitCompleteModel(rootMicroInfo.finishedCount, rootMicroInfo.partFinishedCount, rootMicroInfo.unFinishedCount);
            // These two are assigned last, so their change notifications fire only after the lists
            // and percentages are ready.
            Arrangemented = arrangemented;
            MicroInfo = model;
        }
    }
}
