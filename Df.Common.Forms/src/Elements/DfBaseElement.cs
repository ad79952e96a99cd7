using System.Collections.Generic;
using Df.Common.Forms.JsonFormatter;
using Df.Common.Forms.Validation;
using Newtonsoft.Json;

namespace Df.Common.Forms
{
    /// <summary>
    /// Base of every form element, and the element of an unknown type.
    /// </summary>
    [JsonConverter(typeof(ElementConverter))]
    public class DfBaseElement
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public string HelpText { get; set; }
        public Dictionary<string, AccessMode> AccessRole { get; set; } = new Dictionary<string, AccessMode>();
        public List<BaseElementValidator> Validations { get; set; } = new List<BaseElementValidator>();
    }
}
