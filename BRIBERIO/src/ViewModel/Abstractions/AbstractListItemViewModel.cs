/*
 * Wraps a model as a selectable list row whose Model and Selected raise change notifications
 * through SetProperty, while text search is passed on to the model.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Services;

namespace BRIBERIO.ViewModel.Abstractions
{
	public abstract class AbstractListItemViewModel<TModel> : AbstractValidableViewModel, IContainsText
		where TModel : ModelBase, new()
	{
		private bool _selected;
		private TModel _model;

		public TModel Model
		{
			get { return _model; }
			set { SetProperty(ref _model, value); }
		}

		public bool Selected
		{
			get { return _selected; }
			set { SetProperty(ref _selected, value); }
		}

		public bool ContainsText( string text )
		{
			// A row with no model never matches a search, because a null Model gives false here
			// instead of throwing.
			return Model?.ContainsText(text) ?? false;
		}

		public Model.Category TopmostCategory { get; set; }

		protected override void AddValidationRules<T>( AbstractItemService<T> service, T model )
		{
		}
	}
}
