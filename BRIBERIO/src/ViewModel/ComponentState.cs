/*
 * Holds a component's status and its error, warning and log messages for binding. Each collection
 * setter stores the collection and subscribes to its CollectionChanged. Adding or removing
 * messages then re-raises the change notification for that collection property, not only replacing
 * the collection. The constructor starts in Ready with three empty collections.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.Validation;
using BRIBERIO.Common;
using BRIBERIO.MVVM;
using System.Collections.ObjectModel;

namespace BRIBERIO.ViewModel
{
    public class ComponentState : BindableBase, IValidatorState, IComponentState
    {
        private ObservableCollection<ComponentMessage> _logs;
        private ObservableCollection<ComponentMessage> _warnings;
        private ObservableCollection<ComponentMessage> _errors;
        private ComponentStatusValue _componentStatus;

        public ComponentStatusValue ComponentStatus
        {
            get { return _componentStatus; }
            set { SetProperty(ref _componentStatus, value); }
        }

        public ObservableCollection<ComponentMessage> Errors
        {
            get { return _errors; }
            set
            {
                // The value must not be null, since the subscription on the next line dereferences
                // the stored field.
                SetProperty(ref _errors, value);
                // Bindings on Errors, such as a count, re-evaluate whenever messages are added or
                // removed.
                _errors.CollectionChanged += (sender, args) => OnPropertyChanged(t => Errors);
            }
        }

        public ObservableCollection<ComponentMessage> Warnings
        {
            get { return _warnings; }
            set
            {
                SetProperty(ref _warnings, value);
                _warnings.CollectionChanged += (sender, args) => OnPropertyChanged(t => Warnings);
            }
        }

        public ObservableCollection<ComponentMessage> Logs
        {
            get { return _logs; }
            set
            {
                SetProperty(ref _logs, value);
                _logs.CollectionChanged += (sender, args) => OnPropertyChanged(t => Logs);
            }
        }

        public ComponentState()
        {
            // Assigning through the setters rather than the fields makes the CollectionChanged
            // subscriptions; setting the fields directly would leave the collections without
            // change notifications.
            ComponentStatus = ComponentStatusValue.Ready;
            Errors = new ObservableCollection<ComponentMessage>();
            Warnings = new ObservableCollection<ComponentMessage>();
            Logs = new ObservableCollection<ComponentMessage>();
        }


    }
}
