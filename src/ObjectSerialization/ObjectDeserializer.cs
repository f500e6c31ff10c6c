/*
 * Rebuilds an object graph from XML whose root wraps a single object element. Each element's name
 * attribute is resolved to a type in the assembly given to the constructor, and the namespace is
 * taken to equal the assembly name. A parameterless instance is created and its Properties
 * children are written back: plain text values go through pReadPrimitiveValue, and attributed
 * elements are read recursively through pReadPropertyValue. Every rebuilt non-list object is
 * recorded under its id, so a later element carrying that id as linkID returns the same instance
 * and shared references are restored.
 */
using EvroLia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace ObjectSerialization
{
    public class ObjectDeserializer
    {
        /// <summary>
        /// Maps each element's id attribute to the instance built from it. It fills as objects
        /// are created and is cleared per call, as links only point inside one document.
        /// </summary>
        Dictionary<Guid, Object> m_objects = null;
        /// <summary>
        /// Assembly name used both to load the assembly and as the namespace prefix for every type
        /// lookup.
        /// </summary>
        String m_SourceAssembly = null;

        public ObjectDeserializer(String assemblyName)
        {
            m_SourceAssembly = assemblyName;
            m_objects = new Dictionary<Guid, object>();
        }

        public Object Deserialize(String fileName)
        {
            XElement element = XElement.Load(fileName);
            return Deserialize(element);
        }

        public Object Deserialize(MemoryStream mStream)
        {
            // The stream is copied to a temporary file so XElement.Load can read it; the finally
            // block deletes that file whether loading succeeds or throws.
            String fileName = ilLIB.GetTempFilename();
            try
            {
                ilLIB.StreamToFile(mStream, fileName);
                XElement element = XElement.Load(fileName);
                return Deserialize(element);
            }
            finally
            {
                if (System.IO.File.Exists(fileName)) System.IO.File.Delete(fileName);
            }

        }



        public Object Deserialize(XElement element)
        {
            m_objects.Clear();
            return pDeserialize(element);
        }

        /// <summary>
        /// The passed element is only a wrapper: its first child is the serialized object and any
        /// further children are ignored, while a wrapper with no children yields null.
        /// </summary>
        private Object pDeserialize(XElement element)
        {
            if (element.Elements().Count() > 0)
                return pReadPropertyValue(null, null, element.Elements().ElementAt(0));
            else return null;
        }

        /// <summary>
        /// Returns the object for one element: a previously built instance if its linkID is known,
        /// otherwise a new or existing instance filled from the element's children. property and
        /// parent are given only for property values, so that a read-only property's current value
        /// can be filled in place instead of replaced.
        /// </summary>
        private object pReadPropertyValue(PropertyInfo property, object parent, XElement element)
        {
            Object value = null;
            // A linkID names an object registered under its id; when that id is not registered
            // yet, the element is read as a fresh object below.
            if (element.Attribute("linkID") != null)
                if (m_objects.ContainsKey(new Guid(element.Attribute("linkID").Value)))
                    return m_objects[new Guid(element.Attribute("linkID").Value)];

            // For a get-only, non-indexed property the existing value is reused, so for example a
            // list created by the owner's constructor receives the items instead of being replaced
            // by a new list.
            if (property != null && !property.CanWrite && property.GetIndexParameters().Length == 0)
                value = property.GetValue(parent, null);

            System.Type type;
            if (value == null)
            {
                if (String.IsNullOrEmpty(m_SourceAssembly)) ilLIB.ThrowExceptionSNH("Source Assembly is null");

                var assembly = System.Reflection.Assembly.Load(m_SourceAssembly);
                // The type name is the assembly name plus the element's name attribute, so with
                // assembly "Model" and name "Shape" the lookup is "Model.Shape"; the written
                // namespace attribute is only consulted for System types, and an unknown type yields
                // null unless the property holds a list, which is built from its declared type.
                type = assembly.GetType(m_SourceAssembly + "." + element.Attribute("name").Value, false);
                if (type == null && property != null && typeof(IList).IsAssignableFrom(property.PropertyType)) type = property.PropertyType;
                // Numbers, strings, dates and decimals in a list, and arrays of them, carry their
                // System type name.
                if (type == null && (String)element.Attribute("namespace") == "System") type = Type.GetType("System." + element.Attribute("name").Value, false);

                if (type == null)
                    return null;
                if (type.IsEnum) return Enum.Parse(type, element.Value);
                if (type == typeof(DateTime)) return DateTime.Parse(element.Value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
                if (type.IsPrimitive || type == typeof(String) || type == typeof(Decimal)) return Convert.ChangeType(element.Value, type, CultureInfo.InvariantCulture);

                // Only arrays and types with a public parameterless constructor are built; other
                // types, and those whose instance cannot be created (an abstract one), yield null.
                if (!type.IsArray && type.GetConstructor(Type.EmptyTypes) == null)
                    return null;
                try
                {
                    // An array gets one slot per child element.
                    value = type.IsArray ? Array.CreateInstance(type.GetElementType(), element.Elements().Count()) : Activator.CreateInstance(type);
                }
                catch
                {
                    return null;
                }
            }
            else type = value.GetType();

            bool isArray = false, isIList = false;
            if (value != null && value.GetType().IsArray) isArray = true; else if (value != null && value is IList) isIList = true;

            if (isArray)
            {
                // Each child element is one item, stored in document order.
                int i = 0;
                foreach (XElement el in element.Elements())
                    ((Array)value).SetValue(pReadPropertyValue(null, null, el), i++);
            }
            else if (isIList)
            {
                // Each child element is one list item, read without a parent property and appended
                // in document order.
                foreach (XElement el in element.Elements())
                    ((IList)value).Add(pReadPropertyValue(null, null, el));
            }
            else
            {
                // Registration happens before the properties are filled, so a child's link back to
                // this object returns it; Dictionary.Add throws if the same id appears twice, and
                // lists and arrays take the other branches and are never registered.
                m_objects.Add(new Guid(element.Attribute("id").Value), value);

                XElement propElement = element.Element("Properties");
                if (propElement != null)
                {
                    foreach (XElement el in propElement.Elements())
                    {
                        // Child element names must match a public property name of the type
                        // exactly; elements that match nothing are skipped silently.
                        PropertyInfo prop = type.GetProperty(el.Name.ToString());
                        // we can only write valid properties
                        if (prop != null)
                        {
                            // Elements without attributes are the plain name/value pairs written
                            // for simple values, while attributed elements describe nested
                            // objects; a primitive property type forces the text path either way.
                            if (prop.PropertyType.IsPrimitive || el.Attributes().Count() == 0)   // we have a simple type
                            {
                                // Only writable, non-indexed properties of a serializable type are
                                // assigned from text; the others keep their constructed value.
                                if (prop.CanWrite && prop.PropertyType.IsSerializable && prop.GetIndexParameters().Length == 0)
                                    pReadPrimitiveValue(prop, value, el.Value);
                            }
                            else if (el.Attributes().Count() > 0)
                            {
                                Object val = pReadPropertyValue(prop, value, el);
                                // A null result, from an unknown or non-constructible type, leaves
                                // the property at its current value.
                                if (val != null)
                                    prop.SetValue(value, val, null);
                            }
                        }
                    }
                }
            }
            return value;
        }

        /// <summary>
        /// Converts text back to the property's type by switching on the type's short name, then
        /// assigns it. Any parse failure or unhandled type name is caught below and reported in a
        /// message box; the property stays unchanged and deserialization continues.
        /// </summary>
        private void pReadPrimitiveValue(PropertyInfo property, Object entity, String value)
        {
            string[] t = null;
            try
            {
                switch (property.PropertyType.Name)
                {
                    case "String":
                        property.SetValue(entity, value, null);
                        break;
                    case "Boolean":
                        property.SetValue(entity, bool.Parse(value), null);
                        break;
                    case "Int16":
                        property.SetValue(entity, short.Parse(value), null);
                        break;
                    case "int":
                    case "Int32":
                        property.SetValue(entity, int.Parse(value), null);
                        break;
                    case "Point":
                        // Point text such as {X=10,Y=20} loses its braces and splits on commas
                        // into X=10 and Y=20; the part after each equals sign is then parsed,
                        // giving Point(10, 20).
                        t = value.Replace("{", "").Replace("}", "").Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        property.SetValue(entity, new Point(int.Parse(t[0].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1]), int.Parse(t[1].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1])), null);
                        break;
                    case "Size":
                        // Size text such as {Width=3, Height=4} is split the same way, and
                        // int.Parse accepts the leading space in " Height=4".
                        t = value.Replace("{", "").Replace("}", "").Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        property.SetValue(entity, new System.Drawing.Size(int.Parse(t[0].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1]), int.Parse(t[1].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1])), null);
                        break;
                    case "Guid":
                        property.SetValue(entity, new Guid(value), null);
                        break;
                    case "Single":
                        // Floating values are parsed with the invariant culture, so a dot decimal
                        // separator is expected whatever the machine culture.
                        property.SetValue(entity, float.Parse(value, CultureInfo.InvariantCulture), null);
                        break;
                    case "Double":
                        property.SetValue(entity, double.Parse(value, CultureInfo.InvariantCulture), null);
                        break;
                    case "Float":
                        property.SetValue(entity, float.Parse(value, CultureInfo.InvariantCulture), null);
                        break;
                    case "UInt64":
                        property.SetValue(entity, ulong.Parse(value), null);
                        break;
                    case "Color":
                        // Color text such as Color [A=255, R=10, G=20, B=30] becomes four
                        // key=value parts, read as alpha, red, green and blue; a named form such
                        // as Color [Red] leaves one part, which is read by name.
                        t = value.Replace("Color", "").Replace("[", "").Replace("]", "").Split(new String[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        if (t.Length == 4)
                            property.SetValue(entity, Color.FromArgb(int.Parse(t[0].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1]), int.Parse(t[1].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1]), int.Parse(t[2].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1]), int.Parse(t[3].Split(new String[] { "=" }, StringSplitOptions.RemoveEmptyEntries)[1])), null);
                        else if (t.Length > 0)
                        {
                            string cName = t[0].Replace("\"", "").Trim();
                            // The Empty name is mapped to a null assignment instead of going
                            // through Color.FromName.
                            if (cName.IsEqual("Empty"))
                                property.SetValue(entity, null, null);
                            else
                                property.SetValue(entity, Color.FromName(cName), null);
                        }
                        break;
                    default:
                        // Unsupported type names land in the catch below like any parse error.
                        throw new Exception(String.Format("pReadPrimitiveValue={0} (SNH)", property.PropertyType.Name));
                }
            }
            catch (Exception err) { XtraMessageBox.Show(String.Format("Problem in deserializer ({0})({1})({2})", property.Name, value, err.Message)); }
        }
    }
}
