// Stand-in for the Acr.UserDialogs package, which no registry here serves.
// Only the members the app calls; the host (the phone stand-in) sets Instance and shows them.
using System;

namespace Acr.UserDialogs
{
    public interface IProgressDialog : IDisposable
    {
        string Title { get; set; }
        bool IsShowing { get; }
        void Show();
        void Hide();
    }

    public interface IUserDialogs
    {
        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
        IDisposable Toast(ToastConfig cfg);
    }

    public enum MaskType
    {
        None,
        Clear,
        Black,
        Gradient
    }

    public enum ToastPosition
    {
        Top,
        Bottom
    }

    public class ToastConfig
    {
        public ToastConfig(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(2.5);
        public ToastPosition Position { get; set; } = ToastPosition.Bottom;
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; }
    }
}
