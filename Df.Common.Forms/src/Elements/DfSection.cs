using System.Collections.Generic;

namespace Df.Common.Forms
{
    /// <summary>
    /// A group of elements; sections may nest.
    /// </summary>
    public class DfSection : DfBaseElement
    {
        public List<DfBaseElement> Elements { get; set; } = new List<DfBaseElement>();
    }
}
