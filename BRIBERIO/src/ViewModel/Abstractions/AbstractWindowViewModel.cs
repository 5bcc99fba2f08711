using System.Windows.Input;
using BRIBERIO.Abstract.UI;

namespace BRIBERIO.ViewModel.Abstractions
{
	/// <summary>
	/// View model of a window: the window is set by WindowsHelper before it is shown, and
	/// Accepted is read by the caller after a modal window closes.
	/// </summary>
	public abstract class AbstractWindowViewModel : AbstractValidableViewModel
	{
		private string _title;
		private bool _accepted;

		public string Title
		{
			get { return _title; }
			set { SetProperty(ref _title, value); }
		}

		public IWindowAdapter Window { get; set; }

		public bool Accepted
		{
			get { return _accepted; }
			set { SetProperty(ref _accepted, value); }
		}

		public ICommand Save { get; set; }

		public ICommand Cancel { get; set; }
	}
}
