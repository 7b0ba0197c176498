// Stand-in for the maker's configuration module: each config class is a section of Resources/Config.json, keyed by its ConfigProvider name, fields by their JsonSerializable names.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using UnityEngine;

namespace Synetro
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ConfigProvider : Attribute
    {
        public readonly string Name;

        public ConfigProvider(string name) { Name = name; }
    }
}

namespace ConfigSchema
{
    [AttributeUsage(AttributeTargets.Property)]
    public class ArrayFormatAttribute : Attribute
    {
        public enum ArrayFormat { table }

        public ArrayFormatAttribute(ArrayFormat format) { }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public class DescriptionAttribute : Attribute
    {
        public DescriptionAttribute(string text) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireAllAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class InventoryItemsAttribute : Attribute { }
}

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class JsonSerializable : Attribute
{
    public readonly string Name;

    public JsonSerializable(string name, Type itemType = null) { Name = name; }
}

public class ConfigurationManager
{
    private static JObject document;
    private static readonly Dictionary<Type, object> configs = new Dictionary<Type, object>();

    private static readonly JsonSerializer serializer = JsonSerializer.Create(new JsonSerializerSettings { ContractResolver = new JsonSerializableResolver() });

    public ConfigurationManager(CloudClient cloudClient) { }

    /// A section missing from the file gives the config's defaults.
    public static T Get<T>() where T : new()
    {
        // Each type is read from the file once and then cached for the whole process, so for a
        // class type every later call returns the same instance.
        if (configs.TryGetValue(typeof(T), out var config)) return (T)config;
        if (document == null) document = JObject.Parse(Resources.Load<TextAsset>("Config").text);
        var provider = typeof(T).GetCustomAttribute<ConfigProvider>();
        var section = document[provider != null ? provider.Name : typeof(T).Name];
        var value = section != null ? section.ToObject<T>(serializer) : new T();
        configs[typeof(T)] = value;
        return value;
    }

    public T GetConfig<T>() where T : new() { return Get<T>(); }

    private class JsonSerializableResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            var attribute = member.GetCustomAttribute<JsonSerializable>();
            if (attribute != null) property.PropertyName = attribute.Name;
            // A property with a non-public setter is still filled from the file, which the default
            // resolver alone would not do.
            property.Writable = member is FieldInfo || ((PropertyInfo)member).SetMethod != null;
            return property;
        }
    }
}
