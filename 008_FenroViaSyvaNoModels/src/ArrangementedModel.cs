/*
 * Carries one arrangement record for a class: its id and name, three counters, a start and end
 * time, two images, a list of RealMicroArrayItem entries, an id string and a title. Each value
 * sits in a private field behind a get/set property, and every property but IsOver simply stores
 * and returns its field. IsOver is instead worked out from the current clock and EndTime each time
 * it is read. The class raises no change notification, so a bound view only sees new values when
 * it reads the properties again.
 */
namespace FenroVia.SyvaNo.Models
{
    using System.Windows.Media;
    using System.Collections.Generic;
    using System;
    using System.Runtime.CompilerServices;
    using static MicroInfo.ArrangeManage;

    /// <summary>
    /// 该类主要用于实现【返回排课信息】的回传类
    /// </summary>
    public class ArrangementedModel
    {

        private bool isChecket;
        private string classId;
        private string className;
        private int weiKeCount;
        private int doing;
        private int doed;
        /// <summary>
        /// Both times default to DateTime.MinValue until set, which makes IsOver read true for a
        /// record whose EndTime was never assigned.
        /// </summary>
        private DateTime startTime;
        private DateTime endTime;
        private string backImage;
        private ImageSource userIco;
        private bool isOver;
        /// <summary>
        /// Stays null until MicroList is assigned; the property hands back the same list object it
        /// was given, so edits made through any holder are seen by all.
        /// </summary>
        private List<RealMicroArrayItem> _MicroList;
        private string _MicroUUId;
        private string _SendTitle;
        public bool IsChecket
        {
            get
            {
                return isChecket;
            }

            set
            {
                isChecket = value;
            }
        }

        public string ClassId
        {
            get
            {
                return classId;
            }

            set
            {
                classId = value;
            }
        }

        public string ClassName
        {
            get
            {
                return className;
            }

            set
            {
                className = value;
            }
        }

        public int WeiKeCount
        {
            get
            {
                return weiKeCount;
            }

            set
            {
                weiKeCount = value;
            }
        }

        public int Doing
        {
            get
            {
                return doing;
            }

            set
            {
                doing = value;
            }
        }

        public int Doed
        {
            get
            {
                return doed;
            }

            set
            {
                doed = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return startTime;
            }

            set
            {
                startTime = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return endTime;
            }

            set
            {
                endTime = value;
            }
        }

        public string BackImage
        {
            get
            {
                return backImage;
            }

            set
            {
                backImage = value;
            }
        }

        public List<RealMicroArrayItem> MicroList
        {
            get
            {
                return _MicroList;
            }

            set
            {
                _MicroList = value;
            }
        }

        public ImageSource UserIco
        {
            get
            {
                return userIco;
            }

            set
            {
                userIco = value;
            }
        }

        public bool IsOver
        {
            get
            {
                // Compares the local clock with EndTime on every read, so the answer can change
                // without any setter being called: with EndTime 10:00, a read at 09:59 gives false
                // and a read at 10:00 or later gives true, since equal times are not less.
                if (DateTime.Now < EndTime)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            set
            {
                isOver = value;
            }
        }

        public string MicroUUId
        {
            get
            {
                return _MicroUUId;
            }

            set
            {
                _MicroUUId = value;
            }
        }

        public string SendTitle
        {
            get
            {
                return _SendTitle;
            }

            set
            {
                _SendTitle = value;
            }
        }
    }
}
