/*
 * Timing display for a node. Start and Stop bracket a run, and StartedOn and ExecutionTime are
 * exposed as strings with change notification.
 */
using System;
using System.Linq.Expressions;

namespace BRIBERIO.Abstract.MVVM
{
    public interface INodeTimingViewModel
    {
        string StartedOn { get; set; }
        string ExecutionTime { get; set; }
        void Start();
        void Stop();

        event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged<TProperty>(Expression<Func<BRIBERIO.Abstract.UI.IBindableBase, TProperty>> propertyLambda);
    }
}
