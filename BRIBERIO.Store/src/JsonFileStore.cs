/*
 * Persists a whole list of models as one UTF-8 JSON file at the path given to the constructor.
 * Sync rewrites the file from the items and Load reads it back, each through a virtual
 * Serialize/Deserialize pair that a subclass can override to change the format.
 */
using BRIBERIO.Abstract;
using BRIBERIO.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace BRIBERIO.Store
{
    public class JsonFileStore : IStore
    {
        private readonly string _path;

        public JsonFileStore(string path)
        {
            _path = path;
        }

        public void Sync<T>(IEnumerable<T> items) where T : ModelBase, new()
        {
            var str = Serialize(items.ToList());
            // Overwrites the whole file, so items missing from the list are gone after the write.
            File.WriteAllText(_path, str, Encoding.UTF8);
        }

        public void Store<T>(IEnumerable<T> items) where T : ModelBase, new()
        {
            throw new NotImplementedException();
        }

        protected virtual string Serialize<T>(List<T> items)
        {
            return items.ToJson();
        }

        public List<T> Load<T>() where T : ModelBase, new()
        {
            var items = new List<T>();
            var fileInfo = new FileInfo(_path);
            // Creates the parent folder if it is missing, even when there is no file to read.
            if (!fileInfo.Directory.Exists)
                fileInfo.Directory.Create();
            // With no file yet, the result is an empty list rather than an error.
            if (File.Exists(fileInfo.FullName))
            {
                var str = File.ReadAllText(fileInfo.FullName, Encoding.UTF8);
                var fromFile = Deserialize<T>(str);
                items.AddRange(fromFile);
            }
            return items;
        }

        public List<T> Load<T>(IEnumerable<string> ids) where T : ModelBase, new()
        {
            throw new NotImplementedException();
        }

        public void Delete<T>(T[] items) where T : ModelBase, new()
        {
            throw new NotImplementedException();
        }

        protected virtual List<T> Deserialize<T>(string str)
        {
            return str.FromJson<List<T>>();
        }
    }
}
