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
            // Callers always receive null here, never a query.
            return null;
        }

    }
}
