// Stand-in for SharpSerializer (Polenter.Serialization): turns an object graph into a tree of named nodes
// and back. Simple values (primitives, strings, enums, DateTime, decimal) become text; arrays, lists and
// dictionaries become item nodes; other objects become one node per public property with a getter and a
// setter. A node carries its value's type name where that differs from the declared type.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Polenter.Serialization
{
    internal sealed class Node
    {
        public string Name;
        public string Type;
        public bool IsNull;
        public string Text;
        public List<Node> Children = new List<Node>();
    }

    internal static class ObjectTree
    {
        public static Node ToNode(string name, Type declaredType, object value)
        {
            Node node = new Node { Name = name };
            if (value == null)
            {
                node.IsNull = true;
                return node;
            }
            Type type = value.GetType();
            if (type != declaredType)
            {
                node.Type = TypeName(type);
            }
            if (IsSimple(type))
            {
                node.Text = ToText(value);
            }
            else if (type.IsArray)
            {
                foreach (object item in (Array)value)
                {
                    node.Children.Add(ToNode("Item", type.GetElementType(), item));
                }
            }
            else if (value is IDictionary)
            {
                Type[] kv = DictionaryTypes(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    Node entryNode = new Node { Name = "Entry" };
                    entryNode.Children.Add(ToNode("Key", kv[0], entry.Key));
                    entryNode.Children.Add(ToNode("Value", kv[1], entry.Value));
                    node.Children.Add(entryNode);
                }
            }
            else if (value is IList)
            {
                Type itemType = ListItemType(type);
                foreach (object item in (IList)value)
                {
                    node.Children.Add(ToNode("Item", itemType, item));
                }
            }
            else if (type.IsValueType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    node.Children.Add(ToNode(field.Name, field.FieldType, field.GetValue(value)));
                }
            }
            else
            {
                foreach (PropertyInfo property in Properties(type))
                {
                    node.Children.Add(ToNode(property.Name, property.PropertyType, property.GetValue(value, null)));
                }
            }
            return node;
        }

        public static object FromNode(Node node, Type declaredType)
        {
            if (node.IsNull)
            {
                return null;
            }
            Type type = node.Type != null ? ResolveType(node.Type) : declaredType;
            if (IsSimple(type))
            {
                return FromText(node.Text ?? string.Empty, type);
            }
            if (type.IsArray)
            {
                Array array = Array.CreateInstance(type.GetElementType(), node.Children.Count);
                for (int i = 0; i < node.Children.Count; i++)
                {
                    array.SetValue(FromNode(node.Children[i], type.GetElementType()), i);
                }
                return array;
            }
            object result = Activator.CreateInstance(type, true);
            if (result is IDictionary)
            {
                Type[] kv = DictionaryTypes(type);
                foreach (Node entry in node.Children)
                {
                    Node key = entry.Children.First(c => c.Name == "Key");
                    Node value = entry.Children.First(c => c.Name == "Value");
                    ((IDictionary)result).Add(FromNode(key, kv[0]), FromNode(value, kv[1]));
                }
            }
            else if (result is IList)
            {
                Type itemType = ListItemType(type);
                foreach (Node item in node.Children)
                {
                    ((IList)result).Add(FromNode(item, itemType));
                }
            }
            else if (type.IsValueType)
            {
                foreach (Node child in node.Children)
                {
                    FieldInfo field = type.GetField(child.Name, BindingFlags.Instance | BindingFlags.Public);
                    if (field != null)
                    {
                        field.SetValue(result, FromNode(child, field.FieldType));
                    }
                }
            }
            else
            {
                foreach (Node child in node.Children)
                {
                    PropertyInfo property = Properties(type).FirstOrDefault(p => p.Name == child.Name);
                    if (property != null)
                    {
                        property.DeclaringType.GetProperty(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly)
                            .GetSetMethod(true).Invoke(result, new object[] { FromNode(child, property.PropertyType) });
                    }
                }
            }
            return result;
        }

        private static IEnumerable<PropertyInfo> Properties(Type type)
        {
            // No property is skipped for an exclusion attribute here, unlike SharpSerializer,
            // which leaves out properties marked ExcludeFromSerialization.
            return type.GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0
                    && p.DeclaringType.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly).GetSetMethod(true) != null);
        }

        private static bool IsSimple(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
        }

        private static string ToText(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("o", CultureInfo.InvariantCulture);
            }
            if (value is Enum)
            {
                return value.ToString();
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object FromText(string text, Type type)
        {
            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }
            if (type == typeof(DateTime))
            {
                return DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static Type[] DictionaryTypes(Type type)
        {
            Type generic = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IDictionary<,>));
            return generic != null ? generic.GetGenericArguments() : new[] { typeof(object), typeof(object) };
        }

        private static Type ListItemType(Type type)
        {
            Type generic = type.GetInterfaces().Concat(new[] { type })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IList<>));
            return generic != null ? generic.GetGenericArguments()[0] : typeof(object);
        }

        /// <summary>Full name with the assembly's simple name, e.g. "IAP.ShopData, Game" or
        /// "System.Collections.Generic.List`1[[System.Int32, System.Private.CoreLib]], System.Private.CoreLib".</summary>
        private static string TypeName(Type type)
        {
            // Only the assembly's simple name is written, while SharpSerializer by default also
            // writes version, culture and public key token into type names.
            return BaseName(type) + ", " + type.Assembly.GetName().Name;
        }

        private static string BaseName(Type type)
        {
            if (type.IsArray)
            {
                return BaseName(type.GetElementType()) + "[]";
            }
            if (type.IsGenericType)
            {
                return type.GetGenericTypeDefinition().FullName + "["
                    + string.Join(",", type.GetGenericArguments().Select(a => "[" + TypeName(a) + "]")) + "]";
            }
            return type.FullName;
        }

        private static Type ResolveType(string name)
        {
            return Type.GetType(name,
                assemblyName => AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == assemblyName.Name)
                    ?? Assembly.Load(assemblyName),
                null, true);
        }
    }
}
