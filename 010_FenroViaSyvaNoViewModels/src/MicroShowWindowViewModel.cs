/*
 * Holds the lessons shown in the micro-lesson window; replacing MicroList raises a change notice
 * through the base class.
 */
using System.Collections.ObjectModel;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.ViewModels
{
    public class MicroShowWindowViewModel : WindowViewModelBase
    {
        private ObservableCollection<WkxItemClass> microList = new ObservableCollection<WkxItemClass>();
        public ObservableCollection<WkxItemClass> MicroList
        {
            get { return microList; }
            set { microList = value; OnPropertyChanged("MicroList"); }
        }
    }
}
