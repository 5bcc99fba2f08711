/*
 * Creates a non-editable Session named after a context, and records its start as local time turned
 * into a string by ToFormattedString.
 */
using System;
using BRIBERIO.Utils.Extensions;

namespace BRIBERIO.Model.Factories
{
    public class SessionFactory
    {
        public Session CreateSession(string contextName, string userId)
        {
            var session = ModelFactory.Create<Session>(contextName, userId);

            session.IsEditable = false;
            session.StartedOn = DateTime.Now.ToFormattedString();

            return session;
        }
    }
}
