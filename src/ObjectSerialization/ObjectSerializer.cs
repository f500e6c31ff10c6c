/*
 * Writes an object graph to XML as nested elements, the counterpart of ObjectDeserializer.
 * Starting from the root object, pWritePropertyValue emits an element with id, name, namespace and
 * assembly attributes. That element then holds either one child per list item or a Properties
 * element with each writable, non-ignored public property. Properties whose type lives in a
 * configured namespace or in System.Collections.Generic recurse as nested objects, and everything
 * else becomes a text element. An object met again during one Serialize call is written only as a
 * linkID pointing at its first occurrence's id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using System.Security.Permissions;
using System.Security;
using EvroLia;
using System.Globalization;
using System.IO;

namespace ObjectSerialization
{
    public class ObjectSerializer
    {
        /// <summary>
        /// Namespaces whose types are written as nested objects rather than as ToString text.
        /// </summary>
        List<String> m_namespaces = null;
        /// <summary>
        /// Objects already written in the current Serialize call, mapped to their element id; the
        /// keys compare by reference, so distinct objects that Equals reports equal are each written.
        /// </summary>
        Dictionary<Object, Guid> m_objects = null;

        public ObjectSerializer(List<String> namespaces)
        {
            m_namespaces = namespaces;
            m_objects = new Dictionary<object, Guid>(new ReferenceComparer());
        }

        private class ReferenceComparer : IEqualityComparer<Object>
        {
            bool IEqualityComparer<Object>.Equals(Object x, Object y) { return ReferenceEquals(x, y); }
            int IEqualityComparer<Object>.GetHashCode(Object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
        }

        public void Serialize(Object entity, String fileName)
        {
            XElement element = new XElement("SerializationInfo");
            Serialize(entity, element);
            element.Save(fileName);
        }

        public void Serialize(Object entity, MemoryStream ms)
        {
            // The XML goes to a temporary file and is then copied into ms, replacing its contents.
            // Position is reset to 0 so the caller reads from the start, and the finally block
            // removes the file.
            String fileName = ilLIB.GetTempFilename();
            try
            {
                XElement element = new XElement("SerializationInfo");
                Serialize(entity, element);
                element.Save(fileName);
                using (System.IO.FileStream fs = System.IO.File.OpenRead(fileName))
                {
                    ms.SetLength(fs.Length);
                    fs.Read(ms.GetBuffer(), 0, (int)fs.Length);
                }
                ms.Position = 0;
            }
            finally
            {
                if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);
            }
        }

        public void Serialize(Object entity, XElement element)
        {
            // Clearing per call keeps links inside one document, so an object already written by
            // an earlier call is written out in full again.
            m_objects.Clear();
            pSerialize(entity, element);
        }

        private void pSerialize(Object entity, XElement element)
        {
            pWritePropertyValue(null, entity, element);
        }

        /// <summary>
        /// Inherited attributes are included, so SerializeIgnore on an overridden base property
        /// also excludes the override.
        /// </summary>
        private static Boolean IsSerializeIgnore(MemberInfo member)
        {
            foreach (Object attr in member.GetCustomAttributes(true))
            {
                if (attr is SerializeIgnore) return true;
            }
            return false;
        }

        private void pWritePropertyValue(PropertyInfo property, Object entity, XElement element)
        {
            if (entity != null)
            {
                Type t = entity.GetType();

                // A value whose type is not marked serializable produces no element at all, and
                // the reader then leaves that property at its default.
                if (!t.IsSerializable) return;
                XElement e = null;
                if (property != null)
                    e = new XElement(property.Name);
                else e = new XElement(XmlConvert.EncodeLocalName(t.Name.Replace("`", "_")));
                // Every element gets a fresh id, even one that ends up as a link.
                Guid id = Guid.NewGuid();

                Boolean isArray = false, isIList = false;
                if (t.IsArray) isArray = true; else if (entity is IList) isIList = true;
                // Strings, dates and decimals are written as text like the primitives, so equal
                // values never become links.
                Boolean isText = t.IsPrimitive || t == typeof(String) || t == typeof(DateTime) || t == typeof(Decimal);

                e.Add(new XAttribute("id", id.ToString()));
                e.Add(new XAttribute("name", t.Name));
                e.Add(new XAttribute("namespace", t.Namespace));
                e.Add(new XAttribute("assembly", t.Assembly.GetName().ToString()));
                // These extra attributes only describe property values; the reader only checks
                // whether an element has any attributes, to tell a nested object from a plain text
                // value.
                if (property != null)
                {
                    e.Add(new XAttribute("isPublic", t.IsPublic));
                    e.Add(new XAttribute("isEnum", t.IsEnum));
                    e.Add(new XAttribute("isReadOnly", !property.CanWrite));
                }

                if (isArray || isIList)  // it's an array
                {
                    // Arrays are treated as IList here, and each item becomes a child element
                    // named after its type.
                    foreach (Object propValue in (IList)entity)
                        pWritePropertyValue(null, propValue, e);
                }
                else if (!isText && !t.IsEnum)
                {
                    // Registering before the properties are visited means a cycle back to this
                    // object is written as a link instead of recursing forever.
                    if (!m_objects.ContainsKey(entity))
                    {
                        m_objects.Add(entity, id);

                        XElement properties = new XElement("Properties");
                        foreach (PropertyInfo prop in entity.GetType().GetProperties())
                        {
                            // indexed are not yet supported
                            if (prop.GetIndexParameters().Length == 0 && prop.CanWrite && !IsSerializeIgnore(prop))
                            {
                                Object propValue = prop.GetValue(entity, null);
                                // Example: with namespaces {"Model"}, an int or string property is
                                // written as <Name>text</Name>, while a Model.Shape or List<T>
                                // property becomes a nested element.
                                if (prop.PropertyType.IsPrimitive || (!m_namespaces.Contains(prop.PropertyType.Namespace) && String.Compare(prop.PropertyType.Namespace, "System.Collections.Generic", true) != 0))
                                    pWritePrimitiveValue(prop, propValue, properties);
                                else if (entity != propValue)
                                    pWritePropertyValue(prop, propValue, properties);
                            }
                        }
                        // An object with nothing to write gets no Properties element.
                        if (properties.Nodes().Count() > 0)
                            e.Add(properties);
                    }
                    else
                    {
                        // The linked element keeps its own id but carries no properties; the
                        // reader returns the registered instance for it.
                        e.Add(new XAttribute("linkID", m_objects[entity].ToString()));
                    }
                }
                else if (t.IsEnum)
                {
                    // Enums are written by name via ToString.
                    e.Value = entity.ToString();
                }
                else if (isText)
                {
                    pWriteElementPrimitiveValue(entity, e);
                }
                element.Add(e);
            }
        }

        private void pWriteElementPrimitiveValue(Object propertyValue, XElement element)
        {
            if (propertyValue != null)
            {
                String value = pGetPrimitiveValue(propertyValue);
                if (value != String.Empty)
                    element.Value = value;
            }
        }

        private void pWritePrimitiveValue(MemberInfo member, Object propertyValue, XElement element)
        {
            if (propertyValue != null)
            {
                String value = pGetPrimitiveValue(propertyValue);

                // Empty text is dropped, so an empty-string property is omitted and keeps its
                // constructed value when read back.
                if (value != String.Empty)
                    element.Add(new XElement(member.Name, value));
            }
        }

        /// <summary>
        /// int, ulong, double, float and decimal are formatted with the invariant culture, so 1.5 stays
        /// 1.5 rather than 1,5, and a date in the round-trip form keeps its ticks and kind. Every other
        /// type uses its default ToString, which is the text ObjectDeserializer parses back for Point,
        /// Size and Color.
        /// </summary>
        private string pGetPrimitiveValue(object propertyValue)
        {
            String value = String.Empty;
            switch (propertyValue.GetType().Name)
            {
                case "int":
                    value = ((int)propertyValue).ToString(CultureInfo.InvariantCulture);
                    break;
                case "Int32":
                    value = ((int)propertyValue).ToString(CultureInfo.InvariantCulture);
                    break;
                case "UInt64":
                    value = ((ulong)propertyValue).ToString(CultureInfo.InvariantCulture);
                    break;
                case "Double":
                    value = ((double)propertyValue).ToString(CultureInfo.InvariantCulture);
                    break;
                case "Single":
                    value = ((float)propertyValue).ToString(CultureInfo.InvariantCulture);
                    break;
                case "Decimal":
                    value = ((decimal)propertyValue).ToString(CultureInfo.InvariantCulture);
                    break;
                case "DateTime":
                    value = ((DateTime)propertyValue).ToString("o", CultureInfo.InvariantCulture);
                    break;

                default:
                    if (propertyValue != null) value = propertyValue.ToString();
                    break;
            }
            return value;
        }
    }

    /// <summary>
    /// Marker attribute: properties that carry it are skipped by ObjectSerializer, and ToString
    /// only returns a description.
    /// </summary>
    public class SerializeIgnore : Attribute
    {
        public override string ToString()
        {
            return "Ignore in serialize";
        }
    }
}
