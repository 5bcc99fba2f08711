/*
 * Generic creator that the other factories build on: it makes a new model of any ModelBase type
 * with a public parameterless constructor, then sets its owner and name.
 */
using System;

namespace BRIBERIO.Model.Factories
{
    public class ModelFactory
    {
        public static T Create<T>(string name, string userId) where T : BRIBERIO.Abstract.ModelBase, new()
        {
            var model = new T();

            // The "N" format gives 32 hex digits without hyphens, and Id and Etag each get their
            // own new Guid.
            model.Id = Guid.NewGuid().ToString("N");
            model.Etag = Guid.NewGuid().ToString("N");
            model.UserId = userId;
            model.Name = name;

            return model;
        }
    }
}
