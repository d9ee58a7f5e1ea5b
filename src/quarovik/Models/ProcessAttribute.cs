/*
 * Plain mutable key-value pair of strings with no change notification.
 */
namespace quarovik.Models
{
    public class ProcessAttribute
    {
        private string key;
        private string value;
        public ProcessAttribute()
        {
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Value
        {
            get { return value; }
            // this.value names the field, since value alone is the setter's parameter.
            set { this.value = value; }
        }
    }
}
