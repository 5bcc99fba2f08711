using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BRIBERIO.Abstract;
using BRIBERIO.MVVM;
using BRIBERIO.Services;

namespace BRIBERIO.ViewModel.Abstractions
{
	/// <summary>
	/// Grid list over a stored item service. Items is rebuilt as a new collection whenever the
	/// service is invalidated or a filter changes, so it can be refreshed from any thread.
	/// </summary>
	public abstract class AbstractListViewModel<TItem, TModel> : BindableBase
		where TItem : AbstractListItemViewModel<TModel>, new()
		where TModel : ModelBase, new()
	{
		private ObservableCollection<TItem> _items;
		private string _filter;

		protected AbstractItemService<TModel> Service { get; private set; }

		protected AbstractListViewModel(AbstractItemService<TModel> service)
		{
			Service = service;
			CategorizingViewModel = new CategorizingViewModel(RefreshList);
			Add = new DelegateCommand(() => OpenEditor(new TItem { Model = new TModel() }, true));
			Edit = new DelegateCommand(EditExecute);
			Delete = new DelegateCommand(DeleteExecute);
			Service.OnInvalidated += (sender, args) => RefreshList();
			RefreshList();
		}

		public ObservableCollection<TItem> Items
		{
			get { return _items; }
			set { SetProperty(ref _items, value); }
		}

		/// <summary>
		/// Text filter; an empty filter shows every item.
		/// </summary>
		public string Filter
		{
			get { return _filter; }
			set
			{
				SetProperty(ref _filter, value);
				RefreshList();
			}
		}

		/// <summary>
		/// Ticked categories filter the list; with none ticked every item is shown.
		/// </summary>
		public CategorizingViewModel CategorizingViewModel { get; private set; }

		public ICommand Add { get; set; }

		public ICommand Edit { get; set; }

		public ICommand Delete { get; set; }

		public void RefreshList()
		{
			var ids = CategorizingViewModel == null ? null : CategorizingViewModel.GetCategoriesIds();
			var categories = CategoryService.Instance.GetItems();
			// Rows ticked before the reload stay ticked.
			var selected = Items == null ? new string[0] : Items.Where(x => x.Selected).Select(x => x.Model.Id).ToArray();
			Items = new ObservableCollection<TItem>(Service.GetItems()
				.Where(x => x.ContainsCategories(ids) && (string.IsNullOrEmpty(Filter) || x.ContainsText(Filter)))
				.Select(x => new TItem
				{
					Model = x,
					Selected = selected.Contains(x.Id),
					TopmostCategory = categories.FirstOrDefault(c => x.CategoriesIds != null && x.CategoriesIds.Contains(c.Id))
				}));
		}

		/// <summary>
		/// Stores the edited row's model; the service's invalidation then rebuilds Items.
		/// </summary>
		public void Attach(TItem item)
		{
			Service.Save(item.Model);
		}

		/// <summary>
		/// Opens the editor for a row; lists without an editor leave this empty.
		/// </summary>
		protected virtual void OpenEditor(TItem item, bool isNew)
		{
		}

		private void EditExecute()
		{
			// Built-in items such as the native validators are not editable.
			var item = Items.FirstOrDefault(x => x.Selected);
			if (item != null && item.Model.IsEditable)
			{
				OpenEditor(item, false);
			}
		}

		private void DeleteExecute()
		{
			var selected = Items.Where(x => x.Selected).Select(x => x.Model).ToArray();
			if (selected.Any())
			{
				Service.Delete(selected);
			}
		}
	}
}
