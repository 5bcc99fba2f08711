/*
 * Window contract; OnClosing is a property, so assigning it replaces any earlier handler.
 */
using System;

namespace BRIBERIO.Abstract.UI
{
    public interface IWindowAdapter
    {
        EventHandler OnClosing { get; set; }
        object DataContext { get; set; }
        void Close();
        bool? ShowDialog();
    }
}
