/*
 * Stores user validators at the path IGetDataFile resolves for the validators key and lists the
 * native validators from NativeValidatorConfig before them. The static constructor creates the
 * shared instance.
 */
using BRIBERIO.Abstract;
using BRIBERIO.API.Testing.Validators;
using BRIBERIO.Ioc;
using BRIBERIO.Model;
using BRIBERIO.Production;
using BRIBERIO.Utils;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    public class ValidatorService: AbstractItemService<Validator>
    {
        #region Properties

        public static ValidatorService Instance { get; set; }

        #endregion

        #region Constructor

        static ValidatorService()
        {
            Instance = new ValidatorService();
        }

        #endregion

        protected override string GetDataFile()
        {
            IGetDataFile dataFiles = IocCore.Instance.Resolve<IGetDataFile>();

            return dataFiles.Get(SystemResource.ValidatorsPath);
        }

        protected override string GetLoadingError() {
            return Resource.Message_Validators_getting_error;
        }

        protected override string GetSavingError() {
            return Resource.Message_Validators_saving_error;
        }

        public override List<Validator> GetDefaultItems() {
            // SaveItems leaves out any item equal to one returned here, so native validators are
            // not written to the store.
            return NativeValidatorConfig.GetNativeValidators();
        }
    }
}
