/*
 * Holds an observable list of VINs for binding and random selection, filled from VinService by
 * Refresh. When nothing is stored, one generated VIN is added in memory only, so the list is never
 * empty after Refresh.
 */
using System.Collections.ObjectModel;
using System.Linq;
using BRIBERIO.Extensions;
using BRIBERIO.Model;
using BRIBERIO.Tools.Js;
using BRIBERIO.MVVM;

namespace BRIBERIO.Services
{
    public class VinManager: BindableBase
    {
        #region Properties

        public static VinManager Instance { get; set; }
        
        private ObservableCollection<Vin> _vins;
        public ObservableCollection<Vin> Vins
        {
            get { return _vins; }
            set
            {
                SetProperty(ref _vins, value, "Vins");
            }
        }

        #endregion

        #region Constructor

        static VinManager()
        {
            Instance = new VinManager();
        }

        #endregion

        private VinManager()
        {
            Vins = new ObservableCollection<Vin>();            
            Refresh();
        }

        public void Refresh() {
            // Clears the existing collection instead of replacing it, so bound views keep the same
            // instance.
            Vins.Clear();
            var vinInList = VinService.Instance.GetItems().ToList();
            if (vinInList.Any())
            {
                Vins.AddRange(vinInList);
            } else
            {
                Vins.Add(new Vin() { Value = Tools.Api.VinGenerator.Generate() });
            }
        }

        public string GetRandomVin() {
            // Relies on GetRandomBetween staying below Vins.Count; Refresh leaves at least one
            // entry.
            var index = RandomProvider.GetRandomBetween(0, Vins.Count);
            return Vins[index].Value;
        }
    }
}
