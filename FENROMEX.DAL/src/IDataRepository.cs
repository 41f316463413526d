/*
 * Declares the data operations the application relies on: writes that save at once unless autoSave
 * is false, lookup by key, filtered lists with include paths, and filtered lists returned one page
 * at a time.
 */
using FENROMEX.Contract;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;

namespace FENROMEX.DAL
{
    public interface IDataRepository
    {
        // Update
        T Update<T>(T entity, bool autoSave = true) where T : Entity;
        // Add
        T Insert<T>(T entity, bool autoSave = true) where T : Entity;
        // Remove
        void Delete<T>(T entity, bool autoSave = true) where T : Entity;

        T Find<T>(params object[] keyValues) where T : Entity;

        List<T> FindAll<T>(Expression<Func<T, bool>> conditions = null, string include = null) where T : Entity;

        /// <summary>
        /// conditions may be null; S is the type of the orderBy key.
        /// </summary>
        PagedList<T> FindAllByPage<T, S>(Expression<Func<T, bool>> conditions, Expression<Func<T, S>> orderBy, int pageSize, int pageIndex, string include = null) where T : Entity;
        
    }
}
