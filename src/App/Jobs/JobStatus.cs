/*
 * Wraps a single status string for binding. Each assignment to Status raises PropertyChanged, even
 * for an unchanged value, and the empty default delegate lets the event fire with no subscribers.
 */
using System.ComponentModel;
namespace App.Jobs
{
    class JobStatus : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged = delegate { };

        #region プロパティ
        private string status;
        public string Status
        {
            set
            {
                status = value;
                PropertyChanged(this, new PropertyChangedEventArgs(nameof(Status)));
            }

            get
            {
                return status;
            }
        }
        #endregion
    }
}
