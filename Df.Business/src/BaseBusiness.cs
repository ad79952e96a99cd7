using Df.Common.Model;
using Df.Framework.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;
using System.Data;
using System.Data.Entity.Infrastructure;

namespace Df.Business
{

    /// <summary>
    /// EF: Abstract base class for all Entity Framework business classes.
    /// </summary>
    /// <typeparam name="TEntity">Type of the entity class.</typeparam>
    public class BaseBusiness<TEntity> : IDisposable, IBaseBusiness<TEntity>
        where TEntity : BaseEntity
    {

        #region Properties

        /// <summary>
        /// Created on first read of DataContext and released by Dispose, which resets it so a later
        /// read builds a fresh context.
        /// </summary>
        private BaseDataContext _dataContext;

        /// <summary>
        /// When ServiceFactory.DataContextType is set, that type wins over the registered
        /// BaseDataContext. Every new context gets a 600-second command timeout.
        /// </summary>
        public virtual BaseDataContext DataContext
        {
            get
            {
                // Lazy load.
                if (_dataContext == null)
                {
                    // EF: Create new DataContext. Let IoC container do that.
                    if (ServiceFactory.DataContextType != null)
                        _dataContext = ServiceFactory.Create(ServiceFactory.DataContextType) as BaseDataContext;
                    else
                        _dataContext = ServiceFactory.Get<BaseDataContext>();

                    ((IObjectContextAdapter)_dataContext).ObjectContext.CommandTimeout = 600;
                }

                return _dataContext;
            }
        }

        /// <summary>
        /// EF: Gets or sets a value indicating whether proxy serialization is allowed.
        /// </summary>
        /// <value>True if allow serialization, false if not.</value>
        public virtual bool AllowSerialization
        {
            get
            {
                // Serialization and proxy creation are opposites: setting true turns proxies off
                // so entities are plain types, false turns them back on.
                return !DataContext.Configuration.ProxyCreationEnabled;
            }
            set
            {
                DataContext.Configuration.ProxyCreationEnabled = !value;
            }
        }
        #endregion

        #region Contructors

        /// <summary>
        /// EF: Constructor.
        /// </summary>
        public BaseBusiness() { }

        #endregion

        #region IBaseBusiness Members

        /// <summary>
        /// EF: Get single or default entity by passing in predicate.
        /// </summary>
        /// <param name="predicate">Where predicate.</param>
        /// <returns></returns>
        public virtual TEntity Get(Expression<Func<TEntity, bool>> predicate)
        {
            if (predicate != null)
            {
                // Dispose releases the context and resets the field, so a later call on this
                // instance builds a fresh one.
                using (this)
                {
                    // SingleOrDefault returns null on no match and throws when two or more rows
                    // match.
                    return GetList(predicate).SingleOrDefault(); //using Where and SingleOrDefault
                }
            }
            else
            {
                // A null predicate is refused, whereas the GetList overloads pass it straight to
                // Where.
                throw new ApplicationException("Predicate value must be passed to Get<T>.");
            }
        }

        /// <summary>
        /// EF. Get list of entities.
        /// </summary>
        /// <param name="predicate">>Where predicate in the form of Func.</param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> GetList(Expression<Func<TEntity, bool>> predicate)
        {
            // Only building the query is guarded here. The query runs when the caller enumerates
            // it, so database errors surface there without the DfDbException wrapping.
            try
            {
                return DataContext.Set<TEntity>().Where(predicate);
            }
            catch (Exception ex)
            {
                throw new DfDbException(ex);
            }

        }

        /// <summary>
        /// EF. Get list of entities.
        /// </summary>
        /// <typeparam name="TKey">Type of the t key.</typeparam>
        /// <param name="predicate">  Filter expression (Func).</param>
        /// <param name="orderBy">    OderBy expression (Func).</param>
        /// <returns></returns>
        public virtual IQueryable<TEntity> GetList<TKey>(Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TKey>> orderBy)
        {
            try
            {
                // Ascending order only. Callers needing descending order must apply it to the
                // result themselves.
                return GetList(predicate).OrderBy(orderBy);
            }
            catch (Exception ex)
            {
                throw new DfDbException(ex);
            }
        }

        public virtual IQueryable<TEntity> GetList<TKey>(Expression<Func<TEntity, TKey>> orderBy)
        {
            try
            {
                return GetList().OrderBy(orderBy);
            }
            catch (Exception ex)
            {
                throw new DfDbException(ex);
            }
        }


        public virtual IQueryable<TEntity> GetList()
        {
            try
            {
                return DataContext.Set<TEntity>();
            }
            catch (Exception ex)
            {
                throw new DfDbException(ex);
            }
        }

        /// <summary>
        /// Status is true only when at least one row was written, so saving with no pending changes
        /// reports false. Exceptions are turned into a failed status rather than thrown.
        /// </summary>
        public virtual OperationStatus Save()
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            try
            {
                oStatus.Status = (DataContext.SaveChanges() > 0);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException(String.Format("Error saving {0}.", typeof(TEntity)), ex);
            }

            return oStatus;
        }

        /// <summary>
        /// EF: Create new entity in DB.
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public virtual OperationStatus Create(TEntity entity)
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            try
            {
                DataContext.Set<TEntity>().Add(entity);
                // Add followed by SaveChanges. After success, EF fills in a store-generated Id on
                // the passed entity, which CreateEdit relies on.
                oStatus.Status = (DataContext.SaveChanges() > 0);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException(String.Format("Error creating {0}.", typeof(TEntity)), ex);
            }

            return oStatus;
        }

        public virtual OperationStatus Delete(TEntity entity)
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            try
            {
                DataContext.Set<TEntity>().Remove(entity);
                oStatus.Status = (DataContext.SaveChanges() > 0);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException(String.Format("Error deleting {0}.", typeof(TEntity)), ex);
            }

            return oStatus;
        }

        public virtual OperationStatus Delete(int entityId)
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            try
            {
                // Find returns null for an unknown id. Remove then throws, and the error comes
                // back as a failed status carrying the "Error deleting" message.
                var entity = DataContext.Set<TEntity>().Find(entityId);
                DataContext.Set<TEntity>().Remove(entity);
                oStatus.Status = (DataContext.SaveChanges() > 0);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException(String.Format("Error deleting {0}.", typeof(TEntity)), ex);
            }

            return oStatus;
        }

        /// <summary>
        /// Update an existing entity's full set of poperties.
        /// </summary>
        /// <param name="entity">The entity.</param>
        public virtual OperationStatus Update(TEntity entity)
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            // Null is the one input that throws here rather than returning a failed status.
            if (entity == null)
            {
                throw new ArgumentException("Cannot add a null entity.");
            }

            var entry = DataContext.Entry(entity);

            // A detached entity is attached first; a tracked one is saved as it is.
            if (entry.State == EntityState.Detached)
            {
                var set = DataContext.Set<TEntity>();
                // Matching on Id against Local avoids attaching a second instance with the same
                // key, which EF would reject. Its values are copied onto the tracked one instead.
                TEntity attachedEntity = set.Local.SingleOrDefault(e => e.Id == entity.Id);  // You need to have access to key

                if (attachedEntity != null)
                {
                    // Get
                    var attachedEntry = DataContext.Entry(attachedEntity);
                    // Set all values
                    attachedEntry.CurrentValues.SetValues(entity);
                }
                else
                {
                    // Setting Modified attaches the detached entity and marks every property
                    // changed, so all columns are written, including ones the caller left at
                    // defaults.
                    entry.State = EntityState.Modified; // This should attach entity
                }
            }

            try
            {
                oStatus.Status = (DataContext.SaveChanges() > 0);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException(String.Format("Error updating {0}.", typeof(TEntity)), ex);
            }

            return oStatus;
        }

        /// <summary>
        /// EF. Updates a single property of an existing entity.
        /// </summary>
        /// <param name="entityId">     Id of the entity.</param>
        /// <param name="propertyName"> Name of the property.</param>
        /// <param name="propertyValue"> Value of the property.</param>
        public virtual OperationStatus UpdateProperty(int entityId, string propertyName, object propertyValue)
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            try
            {
                var entity = DataContext.Set<TEntity>().Find(entityId);
                // propertyName must match a mapped scalar property exactly. An unknown name, or an
                // id that Find cannot locate, ends in a failed status.
                DataContext.Entry(entity).Property(propertyName).CurrentValue = propertyValue;
                oStatus.Status = (DataContext.SaveChanges() > 0);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException(String.Format("Error updating {0}.", typeof(TEntity)), ex);
            }

            return oStatus;
        }

        public OperationStatus ExecuteStoreCommand(string cmdText, params object[] parameters)
        {
            OperationStatus oStatus = new OperationStatus() { Status = true };

            try
            {
                // Parameters are passed through as given. The text is run as-is, and no entity
                // tracking is updated by it.
                oStatus.RecordsAffected = DataContext.Database.ExecuteSqlCommand(cmdText, parameters);
            }
            catch (Exception ex)
            {
                oStatus = OperationStatus.CreateFromException("Error executing store command: ", ex);
            }

            return oStatus;
        }

        #endregion

        /// <summary>
        /// EF: Dispose DB Context.
        /// </summary>
        public void Dispose()
        {
            if (_dataContext != null)
            {
                _dataContext.Dispose();
                _dataContext = null;
            }
        }
    }
}
