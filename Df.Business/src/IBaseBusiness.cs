/*
 * Declares the data-access contract that BaseBusiness implements for one entity type: queries
 * return IQueryable for callers to compose further, and writes report their outcome as an
 * OperationStatus instead of throwing.
 */
using Df.Common.Model;
using Df.Framework.Common;
using System;
using System.Linq;
using System.Linq.Expressions;

namespace Df.Business
{
    public interface IBaseBusiness<TEntity> where TEntity : BaseEntity
    {
        BaseDataContext DataContext { get; }
        IQueryable<TEntity> GetList(Expression<Func<TEntity, bool>> predicate);
        IQueryable<TEntity> GetList<TKey>(Expression<Func<TEntity, bool>> predicate, Expression<Func<TEntity, TKey>> orderBy);
        IQueryable<TEntity> GetList<TKey>(Expression<Func<TEntity, TKey>> orderBy);
        IQueryable<TEntity> GetList();
        /// <summary>
        /// In BaseBusiness, Save commits only changes already tracked by DataContext, and reports
        /// false when no rows were written.
        /// </summary>
        OperationStatus Save();
        OperationStatus Create(TEntity entity);
        OperationStatus Delete(TEntity entity);
        OperationStatus Delete(int entityId);
        OperationStatus Update(TEntity entity);
        OperationStatus UpdateProperty(int entityId, string propertyName, object propertyValue);
        OperationStatus ExecuteStoreCommand(string cmdText, params object[] parameters);
    }
}
