/*
 * Builds an Activity through ModelFactory, which sets fresh identifiers, the owner and the name,
 * and then stamps the given time on it.
 */
using System;

namespace BRIBERIO.Model.Factories
{
    public class ActivityFactory
    {
        public static Activity CreateActivity(string name, DateTime dateTime, string userId)
        {
            var activity = ModelFactory.Create<Activity>(name, userId);
            activity.Time = dateTime;

            return activity;
        }
    }
}
