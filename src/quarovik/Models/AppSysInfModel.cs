/*
 * Holds a name and an install value as strings, plus a public list of detail rows that stays null
 * until a caller assigns it.
 */
using System.Collections.Generic;

namespace quarovik.Models
{
    public class AppSysInfModel
    {
        private string name, installedon;

        public string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }
        public string InstalledOn
        {
            get { return this.installedon; }
            set { this.installedon = value; }
        }

        public List<DetailRowModel> theModelList;
    }
}
