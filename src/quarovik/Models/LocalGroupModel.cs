/*
 * Holds four text fields for one local group and raises PropertyChanged from each setter, so a
 * subscriber to the event sees every assignment.
 */
using System.ComponentModel;

namespace quarovik.Models
{
    public class LocalGroupModel
    {
        /// <summary>
        /// Starting the event with an empty delegate lets the setters invoke it directly without a
        /// null check, even when nothing has subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        private string name, caption, sid, description;

        #region Local Group
        public string Name
        {
            get { return this.name; }
            set
            {
                // The field is written before the event fires, so a handler that reads Name back
                // gets the new value; the event fires even when the value is unchanged.
                this.name = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Name"));
            }
        }
        public string Caption
        {
            get { return this.caption; }
            set
            {
                this.caption = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Caption"));
            }
        }
        public string Sid
        {
            get { return this.sid; }
            set
            {
                this.sid = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Sid"));
            }
        }
        /// <summary>
        /// The notice uses "Description", the property name; the string must follow the property.
        /// </summary>
        public string Description
        {
            get { return this.description; }
            set
            {
                this.description = value;
                this.PropertyChanged(this, new PropertyChangedEventArgs("Description"));
            }
        }
        #endregion
    }

}
