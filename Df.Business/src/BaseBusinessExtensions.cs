using Df.Common.Model;
using Df.Framework.Common;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

namespace Df.Business
{
    /// <summary>
    /// Static helpers for BaseEntity that sit outside the generic business class.
    /// </summary>
    public static class BaseBusinessExtensions
    {
        public static IQueryable<BaseEntity> GetList(BaseEntity baseEntity, Expression<Func<BaseEntity, bool>> predicate)
        {
            // The set of baseEntity's runtime type, through the data context that BaseBusiness creates.
            var dataContext = new BaseBusiness<BaseEntity>().DataContext;
            return ((IQueryable<BaseEntity>)dataContext.Set(baseEntity.GetType())).Where(predicate);
        }

    }
}
