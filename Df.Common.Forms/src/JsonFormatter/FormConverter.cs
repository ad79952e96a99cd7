using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Df.Common.Forms.JsonFormatter
{
    /// <summary>
    /// Reads and writes a whole DForm, handing each element to ElementConverter.
    /// </summary>
    public class FormConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(DForm).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
            JsonSerializer serializer)
        {
            var dForm = new DForm();
            JObject jsonObject = JObject.Load(reader);
            var properties = jsonObject.Properties().ToList();

            foreach (var prop in properties)
            {
                if (prop.Name.Equals("Type")) continue;
                // Every JSON property except "Type" must match a DForm property; an unknown name
                // leaves elementProp null and throws.
                var elementProp = dForm.GetType().GetProperty(prop.Name);

                if (elementProp.PropertyType == dForm.Elements.GetType())
                {
                    var dfc = new ElementConverter();
                    var jProperties = prop.Value.ToObject<List<JObject>>();
                    // Elements are rebuilt through GetDfElement directly, the same path that
                    // sections use for their children.
                    var list = jProperties.Select(p => dfc.GetDfElement(p)).ToList();
                    elementProp.SetValue(dForm ,list);
                }
                else if (elementProp.PropertyType == dForm.AccessRole.GetType())
                {
                    var accessRole = prop.Value.ToObject<Dictionary<string, AccessMode>>();
                    elementProp.SetValue(dForm, accessRole);
                }
                else
                {
                    // Unlike element scalars, empty values are not skipped here, so an empty
                    // string must convert to the target type.
                    elementProp.SetValue(dForm, Convert.ChangeType(prop.Value, elementProp.PropertyType));
                }
            }

            return dForm;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var element = value as DForm;
            writer.WriteStartObject();

            var props = element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => !Attribute.IsDefined(p, typeof(JsonIgnoreAttribute)));
            foreach (var prop in props)
            {
                if (Attribute.IsDefined(prop, typeof(JsonIgnoreAttribute))) continue;
                writer.WritePropertyName(prop.Name);
                serializer.Serialize(writer, prop.GetValue(element));
            }
            writer.WriteEndObject();
        }
    }
}
