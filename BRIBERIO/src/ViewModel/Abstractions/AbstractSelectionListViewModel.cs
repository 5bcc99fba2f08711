/*
 * Keeps a list of selectable rows built from models and reports any change to the collection, or
 * to any row's properties, as a change of Items so that bindings refresh. SetItems and Put create
 * rows that are already selected, and GetItems returns only the models of selected rows. The
 * SelectAll and SelectNone commands set every row one way and are enabled only while some row is
 * in the opposite state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BRIBERIO.Abstract;
using BRIBERIO.MVVM;

namespace BRIBERIO.ViewModel.Abstractions
{
	public abstract class AbstractSelectionListViewModel<TViewModel, TModel> : BindableBase
		where TViewModel : AbstractListItemViewModel<TModel>, new()
		where TModel : ModelBase, new()
	{
		private ObservableCollection<TViewModel> _items;
		private ICommand _selectAll;
		private ICommand _selectNone;

		public ObservableCollection<TViewModel> Items
		{
			get { return _items; }
			set
			{
				SetProperty(ref _items, value);
				// Handlers belong to one collection instance, so they are attached again each time
				// Items is replaced, whether by the constructor or by SetItems.
				setCollectionChanged();
			}
		}

		private void setCollectionChanged()
		{
			if ( _items != null )
			{
				 setEventOfEachChangedBindableBase(_items);

				_items.CollectionChanged
				   += ( sender, args ) =>
					  {
						 OnPropertyChanged(x => Items);

						 // Only added rows are subscribed here; rows already in the collection
						 // were hooked when it was assigned.
						 if ( args.NewItems != null )
						 {
							 setEventOfEachChangedBindableBase(args.NewItems);
						 }
					  };

			}
		}

		private void setEventOfEachChangedBindableBase( IList list )
		{
			foreach ( var oItem in list )
			{
				var item = oItem as BindableBase;
				if ( item != null )
				{
					// Removing the handler before adding it stops a row from holding two handlers
					// if it is hooked again, so one property change raises one Items notification.
					item.PropertyChanged -= BindableBaseOnPropertyChanged;
					item.PropertyChanged += BindableBaseOnPropertyChanged;
				}
			}
		}

		private void BindableBaseOnPropertyChanged( object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
		{
			OnPropertyChanged(x => Items);
		}

		public ICommand SelectAll
		{
			get { return _selectAll; }
			set { SetProperty(ref _selectAll, value); }
		}

		public ICommand SelectNone
		{
			get { return _selectNone; }
			set { SetProperty(ref _selectNone, value); }
		}

		public void Put( TModel model )
		{
			Items.Add( new TViewModel { Model = model, Selected = true } );
		}

		public AbstractSelectionListViewModel()
		{
			Items = new ObservableCollection<TViewModel>();
			SelectAll = new WatchedDelegateCommand<AbstractSelectionListViewModel<TViewModel, TModel>>( this, SelectAllExecute, SelectAllCanExecute );
			SelectNone = new WatchedDelegateCommand<AbstractSelectionListViewModel<TViewModel, TModel>>( this, SelectNoneExecute, SelectNoneCanExecute );
		}

		private bool SelectAllCanExecute()
		{
			return Items?.Any( x => !x.Selected ) ?? false;
		}

		private bool SelectNoneCanExecute()
		{
			return Items?.Any( x => x.Selected ) ?? false;
		}

		public void SetItems( IEnumerable<TModel> models )
		{
			// Going through the Items setter also rewires change tracking; for example, three
			// models give three new rows, all selected.
			Items = new ObservableCollection<TViewModel>( models.Select( x => new TViewModel {Model = x, Selected = true } ) );
		}

		public IEnumerable<TModel> GetItems()
		{
			// The query is lazy, so it reflects selection at the time it is enumerated, not at the
			// time of this call.
			return Items == null ? new List<TModel>() : Items.Where( x => x.Selected ).Select( x => x.Model );
		}

		private void SelectNoneExecute()
		{
			if ( Items != null )
			{
				foreach ( var item in Items )
				{
					item.Selected = false;
				}
			}
		}

		private void SelectAllExecute()
		{
			if (Items != null)
			{
				foreach (var item in Items)
				{
					item.Selected = true;
				}
			}
		}
	}
}
