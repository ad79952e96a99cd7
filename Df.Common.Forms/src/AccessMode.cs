using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Df.Common.Forms
{
    /// <summary>
    /// What a role may do with a form or an element; written by name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum AccessMode
    {
        None,
        Read,
        Edit
    }
}
