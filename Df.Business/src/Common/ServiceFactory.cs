using System;

namespace Df.Framework.Common
{
    /// <summary>
    /// Creates services by type. DataContextType names the application's data context, derived
    /// from BaseDataContext; when it is null the plain BaseDataContext is used.
    /// </summary>
    public static class ServiceFactory
    {
        public static Type DataContextType { get; set; }

        public static object Create(Type type)
        {
            return Activator.CreateInstance(type);
        }

        public static T Get<T>()
        {
            return (T)Create(typeof(T));
        }
    }
}
