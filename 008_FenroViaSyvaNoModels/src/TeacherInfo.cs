/*
 * Teacher-side team and subject lists, each delivered as a Root that holds a result string and a
 * List of DataItem, the same shape as JsonResultModel with a list payload. Team items implement
 * INotifyPropertyChanged, so data-bound views see changes to IsChecked. The id and name properties
 * are plain auto-properties and raise no notification.
 */
using System.ComponentModel;

namespace FenroVia.SyvaNo.Models
{
    /// <summary>
    /// 教师信息
    /// </summary>
    public class TeacherInfo
    {
        /// <summary>
        /// 微群信息
        /// </summary>
        public class Teams
        {
            /// <summary>
            /// Json数据
            /// </summary>
            public class DataItem:INotifyPropertyChanged
            {
                public event PropertyChangedEventHandler PropertyChanged;

                private void OnPropertyChanged(string info)
                {
                    // The null check skips raising the event when no handler is attached. Without
                    // it, invoking the null delegate would throw NullReferenceException.
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs(info));
                }
                public string id { get; set; }
                public string name { get; set; }
                private bool isChecked;
                public bool IsChecked
                {
                    get
                    {
                        return isChecked;
                    }
                    set
                    {
                        // The setter raises a notification on every assignment, even when the
                        // value is unchanged. The property name is a literal, so renaming
                        // IsChecked without also updating the string "IsChecked" would leave bound
                        // views stale.
                        isChecked = value; OnPropertyChanged("IsChecked");
                    }
                }
            }
            /// <summary>
            /// 微群信息
            /// </summary>
            public class Root
            {
                public string result { get; set; }
                ///微群信息列表
                public System.Collections.Generic.List<DataItem> data { get; set; }
            }
            
        }
        /// <summary>
        /// 学科信息
        /// </summary>
        public class Subjects
        {
            /// <summary>
            /// Json数据
            /// </summary>
            public class DataItem
            {
                /// <summary>
                /// 科目name
                /// </summary>
                public string name { get; set; }
                /// <summary>
                /// 科目code
                /// </summary>
                public string code { get; set; }
                /// <summary>
                /// 组织机构的Id
                /// </summary>
                public int teamId { get; set; }

            }
            /// <summary>
            /// 科目信息
            /// </summary>
            public class Root
            {
                /// <summary>
                /// result is a raw string with no fixed set of values in this class. data stays
                /// null unless it is assigned, so check it before reading.
                /// </summary>
                public string result { get; set; }
                /// <summary>
                /// 科目信息列表
                /// </summary>
                public System.Collections.Generic.List<DataItem> data { get; set; }
            }
        }
    }
}
