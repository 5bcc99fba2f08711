/*
 * Saves and loads a session's runner tree as a JSON file named from the session's Id, and keeps
 * SessionService's list in step with those files. SaveSnapshot writes the file first and registers
 * the session only when the write succeeds; this order matters because SessionService drops
 * sessions whose snapshot file is missing. Loading goes from path to file text to parsed tree, and
 * each step passes its failure to AsServiceError and otherwise falls back to an empty string or
 * null.
 */
using BRIBERIO.ViewModel.SessionRunnerModule;
using System;
using System.IO;
using System.Text;
using BRIBERIO.Model;
using BRIBERIO.Utils;

namespace BRIBERIO.Services
{
    public class SessionSnapshotManager
    {
        public static SessionSnapshotManager Instance { get; set; }

        public Config Config { get; set; }

        /// <summary>
        /// Builds the shared instance and points its Config at the snapshots directory from
        /// FilesSettings.
        /// </summary>
        static SessionSnapshotManager()
        {
            Instance = new SessionSnapshotManager();
            Instance.Config = new Config();
            Instance.Config.Path = FilesSettings.SnapshotsDirectory;
        }

        public RootSessionRunnerNodeViewModel GetSnapshot(Session session)
        {
            string curPath = this.GetSnapshotPath(session);
            // A missing file is reported with a FileNotFoundException, and the method then ends
            // with null.
            if (File.Exists(curPath))
            {
                string jsonContent = readFile(curPath);
                return getInstance(jsonContent);
            }
            else
            {
                Extensions.ServicesErrorHandlingEx.AsServiceError<SessionSnapshotManager>(new FileNotFoundException(), Resource.Message_snapshot_not_found);
            }

            return null;
        }
        
        private string readFile(string path)
        {
            try
            {
                return File.ReadAllText(path);
            }
            catch(Exception exc)
            {
                Extensions.ServicesErrorHandlingEx.AsServiceError<SessionSnapshotManager>(exc, Resource.Message_Unable_to_read_snapshot);
                // Empty text makes getInstance return null without parsing.
                return "";
            }
        }
        
        private RootSessionRunnerNodeViewModel getInstance(string jsonContent)
        {
            // Null or empty content, including the fallback from readFile, returns null without
            // calling the parser.
            if(!String.IsNullOrEmpty(jsonContent))
            {
                try
                {                                        
                    return JsonEx.FromJson<RootSessionRunnerNodeViewModel>(jsonContent);
                }
                catch(Exception exc)
                {
                    Extensions.ServicesErrorHandlingEx.AsServiceError<SessionSnapshotManager>(exc, Resource.Message_Snapshot_file_wrong_format);
                    return null;
                }
            }else
            {
                return null;
            }
        }

        public void SaveSnapshot(RootSessionRunnerNodeViewModel snapshot)
        {
            // The session is saved to the list only after the file write succeeds; if the write
            // fails, the list is left untouched.
            if(this.saveInFile(snapshot))
            {
                this.saveInList(snapshot.Session);
            }
        }

        private bool saveInFile(RootSessionRunnerNodeViewModel snapshot)
        {
            var rootJson = snapshot.ToJson();
            try
            {
                File.WriteAllText(GetSnapshotPath(snapshot.Session), rootJson, Encoding.UTF8);                
                return true;
            }
            catch(Exception exc)
            {
                Extensions.ServicesErrorHandlingEx.AsServiceError<SessionSnapshotManager>(exc, Resource.Message_Snapshot_saving_error);
                return false;
            }
        }

        private void saveInList(Session session)
        {
            try {
                // Save lets store errors through, so they are caught and reported here.
                SessionService.Instance.Save(session);
            } catch(Exception exc)
            {
                Extensions.ServicesErrorHandlingEx.AsServiceError<SessionSnapshotManager>(exc, Resource.Message_Session_list_updating_error);
            }            
        }
        
        public string GetSnapshotPath(Session session)
        {
            // Plain concatenation, so Config.Path needs its trailing separator; for Id abc the
            // name is Path + abc + the snapshot extension.
            return this.Config.Path + session.Id + FilesSettings.SNAPSHOT_EXTENSION;
        }
    }
}
