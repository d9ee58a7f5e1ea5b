/*
 * Plain data holder for one main-menu entry: the text shown, an action string that identifies the
 * entry, and an image file name. The properties only store and return their values and raise no
 * change notification.
 */
using System;

namespace quarovik.ViewModels
{
    public class HomeModel
    {
        private string menuName;
        private string action;
        private string image;

        public HomeModel()
        {
        }

        public string MenuName
        {
            get
            {
                return menuName;
            }

            set
            {
                this.menuName = value;
            }
        }

        public string Action
        {
            get
            {
                return action;
            }

            set
            {
                this.action = value;
            }
        }

        public string Image
        {
            get
            {
                return image;
            }

            set
            {
                this.image = value;
            }
        }
    }
}
