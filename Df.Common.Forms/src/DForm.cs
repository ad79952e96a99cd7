using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using Df.Common.Forms.JsonFormatter;
using Df.Common.Model;
using Newtonsoft.Json;

namespace Df.Common.Forms
{
    /// <summary>
    /// A stored form: its elements are kept as JSON in JsonElements and linked to a ref entity.
    /// </summary>
    [JsonConverter(typeof(FormConverter))]
    public class DForm : BaseEntity
    {
        public string RefEntityName { get; set; }
        public int RefEntityId { get; set; }
        public string JsonElements { get; set; }

        [NotMapped]
        public List<DfBaseElement> Elements { get; set; } = new List<DfBaseElement>();

        [NotMapped]
        public Dictionary<string, AccessMode> AccessRole { get; set; } = new Dictionary<string, AccessMode>();
    }
}
