/*
 * Backs a dialog where the user picks sites from a list: each list item carries a Selected flag,
 * the commands read or change those flags, and OK copies the chosen items' sites into
 * SelectedSites before closing the window. Changes to the list, and to items added to it after it
 * is assigned, are re-raised as a change of the Sites property. SelectedSites is the only output
 * the class fills.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using BRIBERIO.Extensions;
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.ViewModel.Abstractions;
using BRIBERIO.ViewModel.SiteModule;
using BRIBERIO.IOC;

namespace BRIBERIO.ViewModel.SessionRunnerModule
{
    using System.Windows.Input;

    public class SiteSelectionViewModel : AbstractWindowViewModel
    {
        private ObservableCollection<SiteListItemViewModel> _sites;
        private ObservableCollection<Site> _selectedSites;
        private ICommand _okCommand, _allCommand, _cancelCommand;
        public ObservableCollection<SiteListItemViewModel> Sites
        {
            get => _sites;
            set
            {
                SetProperty(ref _sites, value);
                // The handler goes on whichever collection was just assigned; items already inside
                // it at assignment get no PropertyChanged handler, only items added later do.
                _sites.CollectionChanged += (sender, args) =>
                {
                    if (args.NewItems != null)
                    {
                        foreach (var newItem in args.NewItems)
                        {
                            if (newItem is SiteListItemViewModel item)
                            {
                                item.PropertyChanged += (s, a) =>
                                {
                                    // Any property change on an item, such as its Selected flag,
                                    // is announced as a change of Sites itself.
                                    OnPropertyChanged(Resource.SitesProperty);
                                };
                            }
                        }
                    }

                    // Raised for every collection change, including removals and clears, not only
                    // additions.
                    OnPropertyChanged(Resource.SitesProperty);
                };
            }
        }

        public ObservableCollection<Site> SelectedSites
        {
            get { return _selectedSites; }
            set { SetProperty(ref _selectedSites, value); }
        }

        public ICommand AllCommand
        {
            get => _allCommand;
            set => SetProperty(ref _allCommand, value);
        }

        public ICommand OkCommand
        {
            get => _okCommand;
            set => SetProperty(ref _okCommand, value);
        }

        public ICommand CancelCommand
        {
            get => _cancelCommand;
            set => SetProperty(ref _cancelCommand, value);
        }

        public SiteSelectionViewModel()
        {
            Sites = new ObservableCollection<SiteListItemViewModel>();
            // Only OK is built with a can-execute check, tied to this view model; Cancel and All
            // can always run.
            OkCommand = new WatchedDelegateCommand<SiteSelectionViewModel>(this, OkCommandExecute, OkCommandCanExecute);
            CancelCommand = new DelegateCommand(CancelCommandExecute);
            AllCommand = new DelegateCommand(AllCommandExecute);
            Title = Resource.Title_Select_important_sites;
            SelectedSites = new ObservableCollection<Site>();
        }

        private void AllCommandExecute()
        {
            // Works as a toggle: with three sites and two selected, all three become selected;
            // with all three selected, all are cleared; an empty list does nothing.
            if (Sites.Any(x => !x.Selected))
            {
                SetAllSelected(true);
            }
            else
            {
                SetAllSelected(false);
            }
        }

        private void SetAllSelected(bool selected)
        {
            Sites.ForEach(x => x.Selected = selected);
        }

        private void OkCommandExecute()
        {
            if (Window != null)
            {
                // Appends rather than replaces, so anything already in SelectedSites stays and
                // pressing OK twice would add the sites twice; with no window attached nothing is
                // copied and nothing closes.
                SelectedSites.AddRange(Sites.Where(x => x.Selected).Select(s => s.Site));
                Window.Close();
            }
        }

        private void CancelCommandExecute()
        {
            // Cancel clears every item's flag but leaves SelectedSites as it was.
            foreach (SiteListItemViewModel site in Sites)
            {
                site.Selected = false;
            }

            if (Window != null)
            {
                Window.Close();
            }
        }

        private bool OkCommandCanExecute()
        {
            // False for an empty list, so OK cannot run until at least one site is ticked.
            return Sites.Any(x => x.Selected);
        }
    }
}
