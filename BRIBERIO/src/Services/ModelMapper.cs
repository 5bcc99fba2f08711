/*
 * Converts between edit views and models with AutoMapper's static mapper, stamping models for
 * storage on the way in.
 */
using BRIBERIO.Model;
using System;

namespace BRIBERIO.Services
{
    public static class ModelMapper
    {
        public static TModel MapModelViewToModel<TEditView, TModel>(TEditView editView) where TModel : Abstract.ModelBase
        {
            TModel model = AutoMapper.Mapper.Map<TEditView, TModel>(editView);                       
            // Keeps an existing Id, while a null or empty one gets a new GUID as 32 hex digits
            // without hyphens; the Etag below is renewed on every mapping.
            model.Id = String.IsNullOrEmpty(model.Id) ? Guid.NewGuid().ToString("N") : model.Id; 
            model.Etag = Guid.NewGuid().ToString("N");           
            model.IsEditable = true;
            return model;
        }

        public static void MapModelToModelView<TEditView, TModel>(this TEditView editView, TModel model) where TModel : Abstract.ModelBase
        {
            AutoMapper.Mapper.Map<TModel, TEditView>(model, editView);            
        }

    }
}
