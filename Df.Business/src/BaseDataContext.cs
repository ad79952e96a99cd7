using System.Data.Entity;
using Df.Common.Forms;

namespace Df.Common.Model
{
    /// <summary>
    /// EF data context holding the forms. An application derives its own context from it to add
    /// the entities that forms link to. The connection comes from EF's default connection factory.
    /// </summary>
    public class BaseDataContext : DbContext
    {
        public DbSet<DForm> DForms { get; set; }
    }
}
