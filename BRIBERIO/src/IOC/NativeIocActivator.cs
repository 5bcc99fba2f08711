using System;
using System.Collections.Generic;
using AutoMapper;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.IOC;
using BRIBERIO.Common;
using BRIBERIO.Model;
using BRIBERIO.Store;
using BRIBERIO.Tools;
using BRIBERIO.Tools.Web;
using BRIBERIO.Utils.Security;
using BRIBERIO.ViewModel.Auth;
using BRIBERIO.ViewModel.Common;
using BRIBERIO.ViewModel.ContextModule;
using BRIBERIO.ViewModel.PageModule;
using BRIBERIO.ViewModel.SiteModule;
using BRIBERIO.ViewModel.ValidatorModule;

namespace BRIBERIO.IOC
{
    /// <summary>
    /// Registrations every host shares: store, data files, the signed-in user, encryption, the
    /// state machine, the requests listener and the AutoMapper maps.
    /// </summary>
    public class NativeIocActivator : AbstractIocActivator
    {
        private static readonly object MapperLock = new object();
        private static bool _mapperInitialized;

        public NativeIocActivator()
        {
            Actions = new List<Action<IIocWrapper>>() {
                new Action<IIocWrapper>(uc => {
                    // The store's path comes as the Resolve argument.
                    uc.RegisterType<IStore, LiteDbStore>();
                    uc.RegisterType<IDatabaseDefinition, LiteDbDefinition>();
                    uc.RegisterType<IGetDataFile, PresentationGetDataFile>();
                }),

                new Action<IIocWrapper>(uc => {
                    // One user instance serves both as itself and as IUserData.
                    var user = new UserViewModel();
                    uc.RegisterInstance<UserViewModel>(user);
                    uc.RegisterInstance<IUserData>(user);
                    uc.RegisterInstance<Encryption>(new Encryption());
                    uc.RegisterType<IStateMachine, API.Testing.StateMachine.StateMachine>();
                    uc.RegisterType<AbstractRequestListener, FiddlerRequestsListener>();
                }),

                new Action<IIocWrapper>(uc => InitializeMapper())
            };
        }

        /// <summary>
        /// AutoMapper's static mapper may be initialized only once per process.
        /// </summary>
        private static void InitializeMapper()
        {
            lock (MapperLock)
            {
                if (_mapperInitialized)
                    return;
                Mapper.Initialize(cfg =>
                {
                    cfg.CreateMap<ContextEditViewModel, Context>(MemberList.None);
                    cfg.CreateMap<Context, ContextEditViewModel>(MemberList.None);
                    cfg.CreateMap<CategoryViewModel, Category>(MemberList.None);
                    cfg.CreateMap<SiteEditViewModel, Site>(MemberList.None);
                    cfg.CreateMap<Site, SiteEditViewModel>(MemberList.None);
                    cfg.CreateMap<PageEditViewModel, Page>(MemberList.None);
                    cfg.CreateMap<Page, PageEditViewModel>(MemberList.None);
                    cfg.CreateMap<ValidatorEditViewModel, Validator>(MemberList.None);
                    cfg.CreateMap<Validator, ValidatorEditViewModel>(MemberList.None);
                });
                _mapperInitialized = true;
            }
        }
    }
}
