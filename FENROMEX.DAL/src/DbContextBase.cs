/*
 * Implements a generic repository over an Entity Framework context that stores, changes, removes
 * and queries any Entity subtype. Each write sets the object's tracked state in the context and,
 * by default, calls SaveChanges at once; passing autoSave false lets several writes share one
 * later SaveChanges. Update and Delete first detach any tracked object with the same key through
 * UnLockEntity, so that a disconnected copy can be attached in its place. The queries follow one
 * pattern: an optional filter, then comma-separated include paths, then the results are read.
 */
using FENROMEX.Contract;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Data;

namespace FENROMEX.DAL
{
    public class DbContextBase : DbContext, IDataRepository
    {
        /// <summary>
        /// The argument is the name of a connection string in configuration, because the base
        /// constructor receives "name=" followed by it.
        /// </summary>
        public DbContextBase(string connectionString)
            : base("name=" + connectionString)
        {
            this.Configuration.AutoDetectChangesEnabled = true;
            this.Configuration.ProxyCreationEnabled = false;
            this.Configuration.LazyLoadingEnabled = true;
        }

        /// <summary>
        /// With autoSave false, the entity stays in the Added state until a later SaveChanges call.
        /// </summary>
        public T Insert<T>(T entity,bool autoSave = true) where T : Entity
        {
            this.Set<T>().Add(entity);
            if (autoSave)
            {
                SaveChanges();
            }
            return entity;
        }

        public T Update<T>(T entity,bool autoSave=true) where T : Entity
        {
            // An entity already tracked as Modified only needs saving; in any other tracked state,
            // such as Added or Unchanged, nothing is attached or saved here.
            if (this.Entry(entity).State == EntityState.Modified)
            {
                if (autoSave)
                {
                    SaveChanges();
                }
            }
            else if (this.Entry(entity).State == EntityState.Detached)
            {
                try
                {
                    // Detaching a tracked object with the same key first lets Attach take this
                    // disconnected instance.
                    UnLockEntity<T>(entity);
                    this.Set<T>().Attach(entity);
                    this.Entry(entity).State = EntityState.Modified;
                }
                catch (System.InvalidOperationException)
                {
                    // If attaching still fails, the tracked instance with this ID receives the
                    // incoming values, so only the properties that differ are marked modified.
                    var attachedEntity = this.Find<T>(entity.ID);
                    var attachedEntry = this.Entry(attachedEntity);
                    attachedEntry.CurrentValues.SetValues(entity);
                }
                if (autoSave)
                {
                    SaveChanges();
                }
            }
            return entity;
        }

        public void Delete<T>(T entity, bool autoSave = true) where T : Entity
        {
            try
            {
                UnLockEntity<T>(entity);
                this.Set<T>().Attach(entity);
                this.Entry(entity).State = EntityState.Deleted;
            }
            catch (System.InvalidOperationException)
            {
                var attachedEntity = this.Find<T>(entity.ID);
                var attachedEntry = this.Entry(attachedEntity);
                attachedEntry.CurrentValues.SetValues(entity);
                attachedEntry.State = EntityState.Deleted;
            }
            if (autoSave)
            {
                SaveChanges();
            }
        }

        /// <summary>
        /// Builds the entity key from the entity's key values and detaches the object the context
        /// tracks under that key; if no object is tracked under it, the context is left unchanged.
        /// </summary>
        private void UnLockEntity<T>(T entity) where T : Entity
        {
            ObjectContext objectContext = ((IObjectContextAdapter)this).ObjectContext;
            ObjectSet<T> objectSet = objectContext.CreateObjectSet<T>();
            EntityKey entityKey = objectContext.CreateEntityKey(objectSet.EntitySet.Name, entity);
            Object foundEntity;
            if (objectContext.TryGetObjectByKey(entityKey, out foundEntity))
            {
                objectContext.Detach(foundEntity);
            }
        }

        public T Find<T>(params object[] keyValues) where T : Entity
        {
            return this.Set<T>().Find(keyValues);
        }

        public List<T> FindAll<T>(Expression<Func<T, bool>> conditions = null, string include = null) where T : Entity
        {
            IQueryable<T> queryable;
            // A null conditions argument reads the whole set.
            queryable = conditions == null ? this.Set<T>() : this.Set<T>().Where(conditions);
            if (include != null)
            {
                // "Orders,Customer" gives two Include calls; empty segments, as in
                // "Orders,,Customer,", are dropped.
                string[] includes = include.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string propertyText in includes)
                {
                    queryable = queryable.Include(propertyText);
                }
            }
            return queryable.ToList();
        }

        public T First<T>(Expression<Func<T, bool>> conditions = null, string include = null) where T : Entity
        {
            IQueryable<T> queryable;
            queryable = conditions == null ? this.Set<T>() : this.Set<T>().Where(conditions);
            if (include != null)
            {
                string[] includes = include.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string propertyText in includes)
                {
                    queryable = queryable.Include(propertyText);
                }
            }
            // Count runs one query and First runs another; when nothing matches, the method
            // returns null rather than throwing.
            if (queryable.Count() > 0)
                return queryable.First();
            return null;
        }


        public PagedList<T> FindAllByPage<T, S>(Expression<Func<T, bool>> conditions, Expression<Func<T, S>> orderBy, int pageSize, int pageIndex, string include = null) where T : Entity
        {
            IQueryable<T> queryable;
            queryable = conditions == null ? this.Set<T>() : this.Set<T>().Where(conditions);
            if (include != null)
            {
                string[] includes = include.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string propertyText in includes)
                {
                    queryable = queryable.Include(propertyText);
                }
            }
            // A given key sorts the results in descending order of that key.
            if (orderBy != null)
                queryable = queryable.OrderByDescending(orderBy);
            else
            {
                // Without a key, this builds the lambda x => x.ID from Entity's ID getter and
                // sorts in ascending order; the lambda is typed to return string, so ID must be a
                // string property.
                var method = typeof(Entity).GetMethod("get_ID", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new Type[] { }, null);
                var x = Expression.Parameter(typeof(T), "x");
                var e = Expression.Property(x, method);
                var orderByID = Expression.Lambda<Func<T, string>>(e, x);
                queryable = queryable.OrderBy(orderByID);

            }
            // Sorting is applied before paging, so each page is cut from a fixed order.
            return queryable.ToPagedList(pageIndex, pageSize);
        }

        public override int SaveChanges()
        {

            return base.SaveChanges();
        }
    }
}
