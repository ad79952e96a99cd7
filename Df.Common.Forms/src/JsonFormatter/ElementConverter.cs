/*
 * Writes form elements to JSON and reads them back through Newtonsoft.Json. WriteJson puts a
 * "Type" property holding the element's class name first, then each public instance property not
 * marked JsonIgnore. GetDfElement reads "Type" to choose the class and fills the fields that need
 * special handling. A second reflective pass then copies matching scalar, enum, access-role and
 * validation properties. Sections recurse through GetDfElement, and FormConverter calls it
 * directly for a form's element list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using Df.Common.Forms.Validation;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Df.Common.Forms.JsonFormatter
{
    public class ElementConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var element = value as DfBaseElement;
            // Properties marked JsonIgnore are left out of the output entirely.
            var props = element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => !Attribute.IsDefined(p, typeof(JsonIgnoreAttribute)));

            writer.WriteStartObject();
            writer.WritePropertyName("Type");
            // The class name written here is the only key GetDfElement uses to rebuild the right
            // element type.
            serializer.Serialize(writer, element.GetType().Name);

            foreach (var prop in props)
            {
                // A property with a StringEnumConverter attribute is written as its enum name; one
                // with any other converter attribute is not written at all.
                if (Attribute.IsDefined(prop, typeof(JsonConverterAttribute)))
                {
                    var converter = prop.GetCustomAttribute<JsonConverterAttribute>(false);
                    if (converter.ConverterType == typeof(StringEnumConverter))
                    {
                        writer.WritePropertyName(prop.Name);
                        serializer.Serialize(writer, Enum.ToObject(prop.PropertyType, prop.GetValue(element)).ToString());
                    }
                }
                else
                {
                    writer.WritePropertyName(prop.Name);
                    serializer.Serialize(writer, prop.GetValue(element));
                }
            }
            writer.WriteEndObject();
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Loads the whole object first, because the element type is known only after "Type" is
            // read.
            JObject jsonObject = JObject.Load(reader);

            var element = GetDfElement(jsonObject);
            return element;
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches DfBaseElement and every subclass.
            return typeof(DfBaseElement).IsAssignableFrom(objectType);
        }

        internal DfBaseElement GetDfElement(JObject jsonObject)
        {
            DfBaseElement element;
            var properties = jsonObject.Properties().ToList();
            // Single throws if "Type" is absent, so every element object needs it.
            var type = (string)properties.Single(p => p.Name == "Type").Value;

            // TextBox, Number and Email require a "Value" property and default PlaceHolder to an
            // empty string when it is absent.
            if (type == typeof(DfTextBox).Name)
            {
                element = new DfTextBox();
                (element as DfTextBox).Value = (string)properties.Single(p => p.Name == "Value").Value;
                if (properties.Any(p => p.Name == "PlaceHolder")) (element as DfTextBox).PlaceHolder = (string)properties.Single(p => p.Name == "PlaceHolder").Value;
                else (element as DfTextBox).PlaceHolder = string.Empty;
            }
            else if (type == typeof(DfNumber).Name)
            {
                element = new DfNumber();
                (element as DfNumber).Value = (string) properties.Single(p => p.Name == "Value").Value;
                if (properties.Any(p => p.Name == "PlaceHolder")) (element as DfNumber).PlaceHolder = (string)properties.Single(p => p.Name == "PlaceHolder").Value;
                else (element as DfNumber).PlaceHolder = string.Empty;
                // MinVal and MaxVal are set only when present and non-empty. For example,
                // "MaxVal": 10 reads as the string "10", passes the check and is cast to int 10.
                if (properties.Any(p => p.Name == "MinVal") &&
                    !string.IsNullOrEmpty((string) properties.Single(p => p.Name == "MinVal").Value))
                    (element as DfNumber).MinVal = (int)properties.Single(p => p.Name == "MinVal").Value;
                if (properties.Any(p => p.Name == "MaxVal") &&
                    !string.IsNullOrEmpty((string) properties.Single(p => p.Name == "MaxVal").Value))
                    (element as DfNumber).MaxVal = (int)properties.Single(p => p.Name == "MaxVal").Value;
            }
            else if (type == typeof(DfEmail).Name)
            {
                element = new DfEmail();
                (element as DfEmail).Value = (string)properties.Single(p => p.Name == "Value").Value;
                if (properties.Any(p => p.Name == "PlaceHolder")) (element as DfEmail).PlaceHolder = (string)properties.Single(p => p.Name == "PlaceHolder").Value;
                else (element as DfEmail).PlaceHolder = string.Empty;
            }
            else if (type == typeof(DfCheckBox).Name)
            {
                element = new DfCheckBox();
                (element as DfCheckBox).Value = (bool)properties.Single(p => p.Name == "Value").Value;
            }
            else if (type == typeof(DfDropDown).Name)
            {
                // Items are filled here because the generic pass below skips list-typed
                // properties.
                element = new DfDropDown();
                (element as DfDropDown).Items = properties.Single(p => p.Name == "Items").Value.ToObject<List<DfElementItem>>();
            }
            else if (type == typeof(DfCheckBoxList).Name)
            {
                element = new DfCheckBoxList();
                (element as DfCheckBoxList).Items = properties.Single(p => p.Name == "Items").Value.ToObject<List<DfSelectedItem>>();
            }
            else if (type == typeof(DfSection).Name)
            {
                element = new DfSection();

                // Each nested object goes back through GetDfElement, so sections can hold sections
                // to any depth.
                var elements = properties.Single(p => p.Name == "Elements").Value.ToObject<List<JObject>>();
                foreach (var item in elements)
                {
                    (element as DfSection).Elements.Add(GetDfElement(item));
                }
            }
            else if (type == typeof(DfTextArea).Name)
            {
                // TextArea, DatePicker and Signature get all their values from the generic pass
                // below.
                element = new DfTextArea();
            }
            else if (type == typeof(DfDatePicker).Name)
            {
                element = new DfDatePicker();
            }
            else if (type == typeof(DfSignature).Name)
            {
                element = new DfSignature();
            }
            else
            {
                // An unknown "Type" still yields a plain DfBaseElement with its common properties
                // filled.
                element = new DfBaseElement();
            }

            // This pass also covers properties the branches above already set, such as Value and
            // PlaceHolder, overwriting them when the JSON value is non-empty.
            foreach (var prop in properties)
            {
                if (prop.Name.Equals("Type")) continue;
                // JSON names with no matching public property are ignored.
                var elementProp = element.GetType().GetProperty(prop.Name);
                if (elementProp == null)
                {
                    continue;
                }

                // Compares against the runtime types of AccessRole and Validations, so both must
                // be non-null on a newly constructed element.
                if (elementProp.PropertyType == element.AccessRole.GetType())
                {
                    var accessRole = prop.Value.ToObject<Dictionary<string, AccessMode>>();
                    elementProp.SetValue(element, accessRole);
                }
                else if (elementProp.PropertyType == element.Validations.GetType())
                {
                    var validations = prop.Value.ToObject<List<BaseElementValidator>>();
                    elementProp.SetValue(element, validations);
                }
                else if (Attribute.IsDefined(elementProp, typeof(JsonConverterAttribute)))
                {
                    var converter = elementProp.GetCustomAttribute<JsonConverterAttribute>(false);
                    // Enum properties are rebuilt from the stored value; properties with any other
                    // converter attribute are skipped.
                    if (converter.ConverterType == typeof(StringEnumConverter))
                    {
                        var obj = prop.Value.ToObject(elementProp.PropertyType);
                        elementProp.SetValue(element, Enum.ToObject(elementProp.PropertyType, obj));
                    }
                }
                else
                {
                    // Lists other than Validations were either filled in the type branches or are
                    // left at their defaults.
                    if (typeof(System.Collections.IList).IsAssignableFrom(elementProp.PropertyType))
                    {
                        continue;
                    }

                    // Null or empty values keep the property's default. Otherwise the JValue is
                    // converted to the property type, for example "3" to int 3.
                    if (!string.IsNullOrEmpty((string) prop.Value)) 
                        elementProp.SetValue(element, Convert.ChangeType(prop.Value, elementProp.PropertyType));
                }
                
            }

            return element;
        }
    }
}
