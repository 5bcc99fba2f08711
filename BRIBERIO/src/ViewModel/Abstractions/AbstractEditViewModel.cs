using System.Collections.Generic;
using BRIBERIO.Abstract.UI;
using BRIBERIO.MVVM;

namespace BRIBERIO.ViewModel.Abstractions
{
	/// <summary>
	/// Editor of one list row: Save runs SaveCommandExecute, which stores the edited model
	/// through the list, and Cancel closes the window.
	/// </summary>
	public abstract class AbstractEditViewModel<TListItem, TList> : AbstractWindowViewModel
	{
		protected AbstractEditViewModel(IWindowAdapter window, TListItem listItemViewModel, TList listViewModel)
		{
			Window = window;
			ListItemViewModel = listItemViewModel;
			ListViewModel = listViewModel;
			CategorizingViewModel = new CategorizingViewModel(null);
			Save = new WatchedDelegateCommand<AbstractEditViewModel<TListItem, TList>>(this, SaveCommandExecute, SaveCommandCanExecute);
			Cancel = new DelegateCommand(BackCommandExecute);
		}

		/// <summary>
		/// Kept so a saved model replaces the stored one instead of adding a copy.
		/// </summary>
		public string Id { get; set; }

		public string UserId { get; set; }

		public TListItem ListItemViewModel { get; set; }

		public TList ListViewModel { get; set; }

		public CategorizingViewModel CategorizingViewModel { get; set; }

		protected void RestoreCategories(List<string> ids)
		{
			foreach (var category in CategorizingViewModel.Categories)
			{
				category.IsSelected = ids != null && ids.Contains(category.Id);
			}
		}

		protected virtual void BackCommandExecute()
		{
			if (Window != null)
				Window.Close();
		}

		protected abstract void SaveCommandExecute();

		protected virtual bool SaveCommandCanExecute()
		{
			return true;
		}
	}
}
