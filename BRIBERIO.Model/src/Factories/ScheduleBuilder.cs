/*
 * Builds a Schedule through ModelFactory from context names, browsers, a cron string, a start and
 * end time and a repeat count, and copies the user's login, domain and protected password into it.
 * It starts inactive, with LastFire and NextFire at DateTime.MinValue.
 */
using BRIBERIO.Abstract;
using System;
using System.Linq;
using System.Collections.Generic;

namespace BRIBERIO.Model.Factories
{
    public class ScheduleBuilder : Schedule
    {
        public static Schedule Create(string name, string[] contexts, IEnumerable<Browser> browsers, string cron, string scheduleId, IUserData user, DateTime start, DateTime end, int repeatCount)
        {
            var vc = ModelFactory.Create<Schedule>(name, user.UserId);

            vc.Active = false;
            // ToList copies both inputs, so later changes to the caller's array or browser
            // sequence do not reach the schedule; a null argument throws here.
            vc.Contexts = contexts.ToList();
            vc.Browsers = browsers.ToList();
            vc.LastFire = DateTime.MinValue;
            vc.CronExpression = cron;
            vc.StartAt = start;
            vc.EndAt = end;
            vc.RepeatCount = repeatCount;
            vc.NextFire = DateTime.MinValue;
            vc.ProtectedPassword = user.ProtectedPassword;
            vc.Login = user.Login;
            vc.Domain = user.Domain;

            return vc;
        }
    }
}
