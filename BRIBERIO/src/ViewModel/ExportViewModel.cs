using System.IO;
using System.Windows.Input;
using BRIBERIO.Abstract;
using BRIBERIO.MVVM;
using BRIBERIO.Services;
using BRIBERIO.Store;
using BRIBERIO.Utils;

namespace BRIBERIO.ViewModel
{
    /// <summary>
    /// Writes the stored sites (without passwords), pages, validators, contexts and categories to
    /// one JSON file per type in Directory.
    /// </summary>
    public class ExportViewModel : BindableBase
    {
        private string _directory;

        public ExportViewModel()
        {
            Directory = FilesSettings.DataDirectory + "export";
            Export = new DelegateCommand(ExportExecute);
        }

        public string Directory
        {
            get { return _directory; }
            set { SetProperty(ref _directory, value); }
        }

        public ICommand Export { get; set; }

        public void ExportExecute()
        {
            write(SiteService.Instance);
            write(PageService.Instance);
            write(ValidatorService.Instance);
            write(ContextService.Instance);
            write(CategoryService.Instance);
        }

        private void write<T>(AbstractItemService<T> service) where T : ModelBase, new()
        {
            System.IO.Directory.CreateDirectory(Directory);
            new JsonFileStore(Path.Combine(Directory, typeof(T).Name + ".json")).Sync(service.GetStoredItemsToExport());
        }
    }
}
