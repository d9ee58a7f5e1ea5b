/*
 * Wraps a single status string for binding. Every assignment to Status raises PropertyChanged,
 * even when the value is unchanged, and the empty default handler avoids null checks.
 */
using System.ComponentModel;

namespace App.Services
{
    class ServiceStatus : INotifyPropertyChanged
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
