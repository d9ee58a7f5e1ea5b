/*
 * Holds an identifier and an install value as strings, with a public detail-row list shaped like
 * AppSysInfModel's that stays null until assigned.
 */
using System.Collections.Generic;

namespace quarovik.Models
{
    public class HotFixModel
    {
        private string hotfixid, installedon;

        public string HotFixID
        {
            get { return this.hotfixid; }
            set { this.hotfixid = value; }
        }
        public string InstalledOn
        {
            get { return this.installedon; }
            set { this.installedon = value; }
        }

        public List<DetailRowModel> theModelList;
    }
}
