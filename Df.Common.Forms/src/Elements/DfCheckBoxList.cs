using System.Collections.Generic;

namespace Df.Common.Forms
{
    /// <summary>
    /// A list of check boxes.
    /// </summary>
    public class DfCheckBoxList : DfBaseElement
    {
        public List<DfSelectedItem> Items { get; set; }
    }
}
