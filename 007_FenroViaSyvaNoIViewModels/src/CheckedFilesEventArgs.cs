/*
 * Event data that hands a list of FilesModel items to its handlers; the setter stores the list
 * reference itself rather than a copy.
 */
using System;
using System.Collections.Generic;
using FenroVia.SyvaNo.Models;

namespace FenroVia.SyvaNo.IViewModels
{
    public class CheckedFilesEventArgs : EventArgs
    {
        /// <summary>
        /// Stays null until a sender assigns the list.
        /// </summary>
        private List<FilesModel> checketedList;

        /// <summary>
        /// 被选中的文档
        /// </summary>
        public List<FilesModel> ChecketedList
        {
            get { return checketedList; }
            set { checketedList = value; }
        }
    }
}
