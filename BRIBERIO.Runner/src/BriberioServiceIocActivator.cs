using System;
using System.Collections.Generic;
using BRIBERIO.Abstract;
using BRIBERIO.Abstract.IOC;
using BRIBERIO.Abstract.API;
using BRIBERIO.Abstractions.UIAbstractions;
using BRIBERIO.Chromium;
using BRIBERIO.Model;
using BRIBERIO.Services;
using BRIBERIO.Tools.Api.BrowserTypes;

namespace BRIBERIO.Runner
{
    public class BriberioServiceIocActivator : AbstractIocActivator
    {
        public BriberioServiceIocActivator()
        {
            // Each action receives the container wrapper and adds one group of registrations.
            Actions = new List<Action<IIocWrapper>>() {
               new Action<IIocWrapper>(uc => { 
                 // The same offscreen factory type serves both IChromium and
                 // IBrowserAdapterFactory.
                 uc.RegisterType<IChromium, AwesomiumOffscreenBrowserAdapterFactory>();
                 uc.RegisterType<IBrowserAdapterFactory, AwesomiumOffscreenBrowserAdapterFactory>();
                 uc.RegisterType<IBrowserAdapter, AwesomiumBrowserAdapter>();
              }),              
                 
               new Action<IIocWrapper>(uc => {
                 uc.RegisterType<AbstractInlinedApi, AwesomiumInlinedApi>();
                 uc.RegisterType<IWebSessionAdapter, AwesomiumWebSession>();
              }),

              new Action<IIocWrapper>(uc =>
              {
                  // Item services are registered as their shared singleton instances, so every
                  // resolve returns the same object.
                  uc.RegisterInstance<AbstractItemService<Site>>(SiteService.Instance);
                  uc.RegisterInstance<ISessionRunnerStartupAction>(new RunnerSessionRunnerStartupAction());
                  uc.RegisterInstance<AbstractItemService<Page>>(PageService.Instance);
                  uc.RegisterInstance<AbstractItemService<Validator>>(ValidatorService.Instance);
                  // Resolved UI work is routed through the application dispatcher by
                  // ServiceUiAdapter.
                  uc.RegisterInstance<IUiAdapter>(new ServiceUiAdapter());
                  uc.RegisterInstance<IUserNotificationAdapter>(new ConsoleNotificationAdapter());
              })
            };
        }
    }
}
