/*
 * Defines a plain pair of strings, Key and Value, stored in private fields. Unlike the service
 * view model, it raises no events when either property is set.
 */
namespace quarovik.Models
{
    public class ServiceDetailItem
    {
        public ServiceDetailItem()
        {
        }

        private string keyText;
        private string valueText;

        public string Key
        {
            get
            {
                return keyText;
            }
            set
            {
                keyText = value;
            }
        }
        public string Value
        {
            get
            {
                return valueText;
            }
            set
            {
                valueText = value;
            }
        }
    }
}
