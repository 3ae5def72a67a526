// Not Unity's: reads the JSON of scene and resource files into serialized fields, by Unity's serialization rules
// (public and [SerializeField] instance fields, base classes included), for SceneFile and Resources.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    internal sealed class FieldReader
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        private static readonly string[] s_VectorFields = { "x", "y", "z", "w" };
        private static readonly string[] s_ColorFields = { "r", "g", "b", "a" };
        private static readonly string[] s_RectProperties = { "x", "y", "width", "height" };

        private readonly string m_File;
        private readonly Func<string, GameObject> m_FindObject;

        // findObject resolves a path of the file's objects ("Root/Child"); null for files without objects.
        public FieldReader(string file, Func<string, GameObject> findObject)
        {
            m_File = file;
            m_FindObject = findObject;
        }

        public static JsonDocument Parse(string file)
        {
            JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            try
            {
                return JsonDocument.Parse(File.ReadAllText(file), options);
            }
            catch (JsonException e)
            {
                throw new InvalidDataException(file + ": not valid JSON: " + e.Message, e);
            }
        }

        // A type by its full name, in every loaded assembly (the game's scripts are in Assembly-CSharp).
        public static Type FindType(string fullName)
        {
            Type type;
            if (s_Types.TryGetValue(fullName, out type))
                return type;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                type = assembly.GetType(fullName, false);
                if (type != null)
                    break;
            }
            if (type == null)
            {
                try
                {
                    type = Assembly.Load("Assembly-CSharp").GetType(fullName, false);
                }
                catch (IOException)
                {
                }
            }
            if (type != null)
                s_Types[fullName] = type;
            return type;
        }

        public Exception Error(string where, string message)
        {
            return new InvalidDataException(m_File + ": " + where + ": " + message);
        }

        // Sets each member named in `fields` on target; returns target (a new box for structs).
        public object Fill(object target, JsonElement fields, string where)
        {
            if (fields.ValueKind != JsonValueKind.Object)
                throw Error(where, "fields must be a JSON object");
            foreach (JsonProperty property in fields.EnumerateObject())
            {
                string at = where + "." + property.Name;
                MemberInfo member = FindMember(target.GetType(), property.Name);
                if (member == null)
                    throw Error(at, "no serialized field '" + property.Name + "' on " + target.GetType().FullName);
                FieldInfo field = member as FieldInfo;
                PropertyInfo prop = member as PropertyInfo;
                Type type = field != null ? field.FieldType : prop.PropertyType;
                object existing = field != null ? field.GetValue(target) : (prop.CanRead ? prop.GetValue(target) : null);
                object value = Read(type, property.Value, existing, at);
                try
                {
                    if (field != null)
                        field.SetValue(target, value);
                    else
                        prop.SetValue(target, value);
                }
                catch (TargetInvocationException e)
                {
                    throw new InvalidDataException(m_File + ": " + at + ": " + e.InnerException.Message, e.InnerException);
                }
            }
            return target;
        }

        // A serialized field (public, or [SerializeField], and not [NonSerialized]) of the type or a base class; else
        // a public settable property (how a Transform's or RectTransform's pose and `enabled` are given).
        private static MemberInfo FindMember(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, InstanceMembers);
                if (field != null && !field.IsNotSerialized && !field.IsInitOnly
                    && (field.IsPublic || field.IsDefined(typeof(SerializeField), true)))
                    return field;
            }
            PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (property != null && property.CanWrite && property.GetSetMethod() != null && property.GetIndexParameters().Length == 0)
                return property;
            return null;
        }

        public object Read(Type type, JsonElement json, object existing, string where)
        {
            if (json.ValueKind == JsonValueKind.Null)
            {
                if (type.IsValueType)
                    throw Error(where, "null given for a " + type.Name);
                return null;
            }
            if (type == typeof(string))
            {
                if (json.ValueKind != JsonValueKind.String)
                    throw Error(where, "a string is expected");
                return json.GetString();
            }
            if (type == typeof(bool))
            {
                if (json.ValueKind != JsonValueKind.True && json.ValueKind != JsonValueKind.False)
                    throw Error(where, "true or false is expected");
                return json.GetBoolean();
            }
            if (type.IsEnum)
                return ReadEnum(type, json, where);
            if (type.IsPrimitive || type == typeof(decimal))
                return ReadNumber(type, json, where);
            if (typeof(Object).IsAssignableFrom(type))
                return ReadReference(type, json, where);
            if (type.IsArray)
            {
                Type elementType = type.GetElementType();
                JsonElement[] items = Items(json, where);
                Array array = Array.CreateInstance(elementType, items.Length);
                for (int i = 0; i < items.Length; i++)
                    array.SetValue(Read(elementType, items[i], null, where + "[" + i + "]"), i);
                return array;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type elementType = type.GetGenericArguments()[0];
                JsonElement[] items = Items(json, where);
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 0; i < items.Length; i++)
                    list.Add(Read(elementType, items[i], null, where + "[" + i + "]"));
                return list;
            }
            if (json.ValueKind == JsonValueKind.Array && type.IsValueType)
                return ReadVector(type, json, where);
            if (json.ValueKind == JsonValueKind.Number && type.IsValueType)
            {
                // LayerMask and the like: a struct made from an int.
                MethodInfo fromInt = type.GetMethod("op_Implicit", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(int) }, null);
                if (fromInt != null && fromInt.ReturnType == type)
                    return fromInt.Invoke(null, new object[] { ReadNumber(typeof(int), json, where) });
            }
            if (json.ValueKind == JsonValueKind.Object && !type.IsInterface && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type))
            {
                if (!type.IsSerializable && type.Assembly != typeof(Object).Assembly)
                    throw Error(where, type.FullName + " is not [Serializable], so Unity would not fill it");
                object target = existing;
                if (target == null || type.IsValueType)
                    target = type.IsValueType ? (existing ?? Activator.CreateInstance(type)) : NewInstance(type);
                return Fill(target, json, where);
            }
            throw Error(where, "can't read " + json.ValueKind + " into a field of type " + type.FullName);
        }

        private static object NewInstance(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private JsonElement[] Items(JsonElement json, string where)
        {
            if (json.ValueKind != JsonValueKind.Array)
                throw Error(where, "an array is expected");
            List<JsonElement> items = new List<JsonElement>();
            foreach (JsonElement item in json.EnumerateArray())
                items.Add(item);
            return items.ToArray();
        }

        private object ReadEnum(Type type, JsonElement json, string where)
        {
            if (json.ValueKind == JsonValueKind.Number)
                return Enum.ToObject(type, (long)json.GetDouble());
            if (json.ValueKind != JsonValueKind.String)
                throw Error(where, "an enum name of " + type.FullName + " is expected");
            string text = json.GetString();
            foreach (string part in text.Split(','))
            {
                if (!Enum.IsDefined(type, part.Trim()))
                    throw Error(where, "'" + part.Trim() + "' is not a value of " + type.FullName + " (" + string.Join(", ", Enum.GetNames(type)) + ")");
            }
            return Enum.Parse(type, text);
        }

        private object ReadNumber(Type type, JsonElement json, string where)
        {
            if (json.ValueKind != JsonValueKind.Number)
                throw Error(where, "a number is expected for a " + type.Name);
            try
            {
                if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
                    return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
                decimal whole = json.GetDecimal();
                if (whole != decimal.Truncate(whole))
                    throw Error(where, "a whole number is expected for a " + type.Name);
                return Convert.ChangeType(whole, type, CultureInfo.InvariantCulture);
            }
            catch (OverflowException)
            {
                throw Error(where, json.GetRawText() + " does not fit a " + type.Name);
            }
        }

        // Vectors, quaternions, colours ([r,g,b] has alpha 1) and rects from arrays of numbers.
        private object ReadVector(Type type, JsonElement json, string where)
        {
            JsonElement[] items = Items(json, where);
            object box = Activator.CreateInstance(type);
            string[] names = type.GetField("r") != null ? s_ColorFields : type.GetField("x") != null ? s_VectorFields : s_RectProperties;
            if (names == s_ColorFields && items.Length == 3)
                SetPart(box, "a", 1f);
            int count = 0;
            foreach (string name in names)
            {
                if (type.GetField(name) != null || type.GetProperty(name) != null)
                    count++;
            }
            if (items.Length != count && !(names == s_ColorFields && items.Length == 3))
                throw Error(where, count + " numbers are expected for a " + type.Name);
            for (int i = 0; i < items.Length; i++)
                SetPart(box, names[i], ReadNumber(typeof(float), items[i], where + "[" + i + "]"));
            return box;
        }

        private static void SetPart(object box, string name, object value)
        {
            FieldInfo field = box.GetType().GetField(name);
            if (field != null)
            {
                field.SetValue(box, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
                return;
            }
            PropertyInfo property = box.GetType().GetProperty(name);
            property.SetValue(box, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
        }

        // GameObject, Transform and components: a path of the same file. Other assets: a resource name, or for art
        // without a resource file, a blank placeholder of that name.
        private object ReadReference(Type type, JsonElement json, string where)
        {
            if (json.ValueKind != JsonValueKind.String)
                throw Error(where, "a name or path is expected for a " + type.Name);
            string name = json.GetString();
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject go = m_FindObject != null ? m_FindObject(name) : null;
                if (go == null)
                    throw Error(where, "no object at path '" + name + "'" + (m_FindObject == null ? " (a resource file has no objects)" : ""));
                if (type == typeof(GameObject))
                    return go;
                Component component = go.GetComponent(type);
                if (component == null)
                    throw Error(where, "object '" + name + "' has no " + type.FullName);
                return component;
            }
            Object asset = Resources.Load(name, type);
            if (asset != null)
                return asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                throw Error(where, "no resource '" + name + "' of type " + type.FullName);
            if (type.IsAbstract)
                throw Error(where, "no resource '" + name + "', and " + type.FullName + " is abstract");
            return Resources.Placeholder(name, type);
        }
    }
}
