namespace Df.Common.Model
{
    /// <summary>
    /// Base of every stored entity; Id is its key.
    /// </summary>
    public abstract class BaseEntity
    {
        public int Id { get; set; }
    }
}
