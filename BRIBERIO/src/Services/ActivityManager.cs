/*
 * Records user activity entries through ActivityService when the activity log level allows it:
 * level 1 or more records logins, and level 2 or more also records context runs. Each call builds
 * one Activity stamped with the current local time and the resolved user's id, then saves it as a
 * one-item list.
 */
using BRIBERIO.API;
using BRIBERIO.Model.Factories;
using BRIBERIO.Utils.Nlog;
using System;
using System.Collections.Generic;

namespace BRIBERIO.Services
{
    public class ActivityManager
    {        
        public static void WasLogged()
        {
            if (BRIBERIO.API.ElrorenPreferences.GetLogActivityLevel() > 0)
            {                
                // Failures while resolving the user or building the activity are logged here
                // rather than passed to the caller.
                try
                {
                    Abstract.IUserData ud = Ioc.IocCore.Instance.Resolve<Abstract.IUserData>();
                    Model.Activity curActivity = ActivityFactory.CreateActivity("was logged to " + ud.Domain + " as " + ud.Login, DateTime.Now, ud.UserId);
                    ActivityService.Instance.SaveItems(new List<Model.Activity>() { curActivity });
                }
                catch (Exception exc)
                {
                    LogsManager.E<ActivityManager>("activity logging error: login", exc);
                }
            }
        }

        public static void WasRunned(string context)
        {
            // This threshold is higher than the login one, so a level of 1 records logins but not
            // runs.
            if (ElrorenPreferences.GetLogActivityLevel() > 1)
            {             
                try
                {
                    Abstract.IUserData ud = Ioc.IocCore.Instance.Resolve<Abstract.IUserData>();
                    Model.Activity curActivity = ActivityFactory.CreateActivity("context runned: " + context, DateTime.Now, ud.UserId);
                    ActivityService.Instance.SaveItems(new List<Model.Activity>() { curActivity });
                }
                catch (Exception exc)
                {
                    LogsManager.E<ActivityManager>("activity logging error: running", exc);
                }
            }
        }
    }

}
