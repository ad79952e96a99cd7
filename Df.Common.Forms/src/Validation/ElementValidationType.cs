using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Df.Common.Forms.Validation
{
    /// <summary>
    /// The kinds of validation an element can carry; written by name.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ElementValidationType
    {
        None,
        Required,
        MaxLength
    }
}
