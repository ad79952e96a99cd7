/*
 * Reads and writes a DForm to JSON through Newtonsoft.Json. ReadJson maps each JSON property onto
 * the DForm property of the same name. The element list goes through
 * ElementConverter.GetDfElement, the access-role map is deserialized as a dictionary, and every
 * other value is converted with Convert.ChangeType. WriteJson writes each public, non-ignored
 * property through the given serializer, with no "Type" entry; ReadJson skips "Type" if one is
 * present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Df.Common.Forms.JsonFormatter
{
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
                // leaves formProp null and throws.
                var formProp = dForm.GetType().GetProperty(prop.Name);

                // Compares against the runtime types of Elements and AccessRole on a new DForm, so
                // both must be non-null after construction.
                if (formProp.PropertyType == dForm.Elements.GetType())
                {
                    var elementConverter = new ElementConverter();
                    var jProperties = prop.Value.ToObject<List<JObject>>();
                    // Each entry is rebuilt from its own "Type" property, so the list can mix
                    // element classes.
                    var list = jProperties.Select(p => elementConverter.GetDfElement(p)).ToList();
                    formProp.SetValue(dForm ,list);
                }
                else if (formProp.PropertyType == dForm.AccessRole.GetType())
                {
                    var accessRole = prop.Value.ToObject<Dictionary<string, AccessMode>>();
                    formProp.SetValue(dForm, accessRole);
                }
                else
                {
                    // A value that cannot convert to the property type throws, which stops reading
                    // the whole form.
                    formProp.SetValue(dForm, Convert.ChangeType(prop.Value, formProp.PropertyType));
                }
            }

            return dForm;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var dForm = value as DForm;
            writer.WriteStartObject();

            var props = dForm.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => !Attribute.IsDefined(p, typeof(JsonIgnoreAttribute)));
            foreach (var prop in props)
            {
                if (Attribute.IsDefined(prop, typeof(JsonIgnoreAttribute))) continue;
                writer.WritePropertyName(prop.Name);
                // Values, including the element list, are written by the serializer passed in, so
                // any converters registered on it apply.
                serializer.Serialize(writer, prop.GetValue(dForm));
            }
            writer.WriteEndObject();
        }
    }
}
