using System.Collections.ObjectModel;
using BRIBERIO.ViewModel.Common;

namespace BRIBERIO.ViewModel.Abstractions
{
	/// <summary>
	/// Holder of a category list that CategoriesEx fills, extends and watches.
	/// </summary>
	public interface IContainsCategories
	{
		ObservableCollection<CategoryViewModel> Categories { get; set; }
	}
}
