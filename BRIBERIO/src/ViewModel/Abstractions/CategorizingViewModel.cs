/*
 * A view model holds the category list and reports changes through a callback supplied at
 * construction. Every assignment of Categories hooks the new collection, so the callback fires on
 * item edits and additions. The list is rebuilt whenever CategoryService signals invalidation.
 */
using BRIBERIO.Model;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.ViewModel.Common;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace BRIBERIO.ViewModel.Abstractions
{
	public class CategorizingViewModel : BindableBase, IContainsCategories
	{
		#region Members

		private ObservableCollection<CategoryViewModel> _categories;
		private readonly Action _callback;
		private ObservableCollection<CategoryViewModel> _selectedCategories;

		#endregion

		#region Constructor

		public CategorizingViewModel(Action callback)
		{
			_callback = callback;
            
			// SetCategories assigns Categories through the setter, so _callback must already be
			// set, or the hooks would receive a null callback.
			this.SetCategories();
            CategoryService.Instance.OnInvalidated += delegate
                {
                    this.SetCategories();
                };
		}

		#endregion

		#region Properties

		public ObservableCollection<CategoryViewModel> SelectedCategories
		{
			get { return _selectedCategories; }
			set { SetProperty(ref _selectedCategories, value); }
		}

		public ObservableCollection<CategoryViewModel> Categories
		{
			get { return _categories; }
			set
			{
				SetProperty(ref _categories, value);
				// This runs on every assignment so the replacement collection and its items are
				// bound to _callback.
				this.CategoriesChanged(_callback);
			}
		}

		#endregion

		#region Methods

		public string[] GetCategoriesIds()
		{
			// A null list yields an empty array; otherwise the result holds the Ids of the
			// selected entries in list order.
			return (Categories ?? new ObservableCollection<CategoryViewModel>())
				.Where(y => y.IsSelected)
				.Select(y => y.Id)
				.ToArray();
		}

		#endregion
	}
}
