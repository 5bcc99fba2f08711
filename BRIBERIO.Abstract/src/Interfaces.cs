/*
 * Small contracts shared across the program: text matching, user credentials, typed storage of
 * ModelBase items, and database and path lookups. It also covers a state machine, data-file
 * lookup, cron evaluation, component status collections, session startup, cookie session access
 * and browser adapter creation. The nested Schedule namespace holds the cron calculator.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Generic;
using System.Web;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using BRIBERIO.Abstract.UI;
using BRIBERIO.Abstract.API;
using BRIBERIO.Common;
using System.Net;

namespace BRIBERIO.Abstract
{
    public interface IContainsText
    {
        bool ContainsText(string text);
    }

    public interface IUserData
    {
        bool IsAuthorized { get; set; }
        string Domain { get; set; }
        string UserId { get; set; }
        string Login { get; set; }
        string ProtectedPassword { get; set; }
    }




    public interface IStore
    {
        /// <summary>
        /// Item types must derive from ModelBase and have a parameterless constructor, so a store
        /// can construct them when loading.
        /// </summary>
        void Sync<T>(IEnumerable<T> items) where T : ModelBase, new();
        void Store<T>(IEnumerable<T> items) where T : ModelBase, new();
        List<T> Load<T>() where T : ModelBase, new();
        List<T> Load<T>(IEnumerable<string> ids) where T : ModelBase, new();
        void Delete<T>(T[] items) where T : ModelBase, new();
    }

    public interface IDatabaseDefinition
    {
        string Get();
    }

    public interface IPathDefinition
    {
        string Get();
    }


    

    public interface IStateMachine
    {
        System.EventHandler StateChanged { get; set; }
        /// <summary>
        /// The state is chosen by type argument, which must derive from State, not by passing an
        /// instance.
        /// </summary>
        void SetState<T>() where T : State;

        void ProvideStateAction();

        State CheckState();
    }
    public interface IGetDataFile
    {
        string Get(string fileName);
    }

    

    namespace Schedule
    {
        public interface ICronCalculator
        {
            bool IsValid(string cron);

            /// <summary>
            /// Takes a start time and a cron expression and returns a DateTime. IsValid checks an
            /// expression on its own.
            /// </summary>
            DateTime NextFire(DateTime from, string cron);
        }
    }

    public interface IComponentState
    {
        ComponentStatusValue ComponentStatus { get; set; }
        ObservableCollection<ComponentMessage> Errors { get; set; }
        ObservableCollection<ComponentMessage> Warnings { get; set; }
        ObservableCollection<ComponentMessage> Logs { get; set; }
    }

    public interface ISessionRunnerStartupAction
    {
        /// <summary>
        /// Receives the browser as a Type and its view as an untyped object.
        /// </summary>
        void Invoke(Type browser, object browserView);
    }
    

    public interface IWebSessionAdapter
    {
        void Clear();

        string Proxy { get; }

        void SetCookie(string domain, Cookie cookie);
    }

    

    public interface IBrowserAdapterFactory
    {
        IBrowserAdapter Create(bool withIndex);
    }
}
