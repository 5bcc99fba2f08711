using System;

namespace BRIBERIO.Abstractions.UIAbstractions
{
    /// <summary>
    /// Runs the action on the UI thread and returns when it is done.
    /// </summary>
    public interface IUiAdapter
    {
        void Invoke(Action action);
    }

    public interface IBrowserView
    {
        void SetBrowserInstance(object browserInstance);
        void RemoveBrowserInstance();
    }

    public interface IUserNotificationAdapter
    {
        void Show(string message);
    }

    public interface IViewAdapter
    {
        object DataContext { get; set; }
    }
}
