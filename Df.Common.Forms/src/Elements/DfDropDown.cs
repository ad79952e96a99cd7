using System.Collections.Generic;

namespace Df.Common.Forms
{
    /// <summary>
    /// A drop-down of items.
    /// </summary>
    public class DfDropDown : DfBaseElement
    {
        public List<DfElementItem> Items { get; set; }
    }
}
