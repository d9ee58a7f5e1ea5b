/*
 * Pairs one string key with one string value; both start null and are stored exactly as assigned,
 * with no checks.
 */
namespace quarovik.Models
{
    public class DetailRowModel
    {
        private string key, value;

        public string Key 
        {
            get { return this.key; }
            set { this.key = value; }
        }
        public string Value
        {
            get { return this.value; }
            set { this.value = value; }
        }
    }
}
