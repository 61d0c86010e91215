using System;

namespace LitJson
{
    /// <summary>
    /// When applied to a property or field, the value is left out of the
    /// encoded or decoded JSON data in the situations given by its usage.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonIgnore : System.Attribute
    {
        /// <summary>
        /// The situation(s) in which this property or field should be ignored.
        /// </summary>
        public JsonIgnoreWhen Usage { get; private set; }

        /// <summary>
        /// Constructs a new JsonIgnore attribute that ignores the member when serializing and deserializing.
        /// </summary>
        public JsonIgnore()
        {
            // With no argument the member is skipped in both directions. Usage is a flag set.
            Usage = JsonIgnoreWhen.Serializing | JsonIgnoreWhen.Deserializing;
        }

        /// <summary>
        /// Constructs a new JsonIgnore attribute with the given JsonIgnoreWhen usage.
        /// </summary>
        /// <param name="usage">The JsonIgnoreWhen usage to depend on.</param>
        public JsonIgnore(JsonIgnoreWhen usage)
        {
            // Pass a single flag to skip the member only when writing or only when reading.
            Usage = usage;
        }
    }

    /// <summary>
    /// When applied to a class or struct, the named properties and fields
    /// are left out of the encoded and decoded JSON data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = true)]
    public class JsonIgnoreMember : System.Attribute
    {
        /// <summary>
        /// Names are matched as given. The set drops duplicates, and the attribute may be applied
        /// several times.
        /// </summary>
        public System.Collections.Generic.HashSet<string> Members { get; private set; }

        /// <summary>
        /// Constructs a new JsonIgnoreMember attribute with the given property and field names.
        /// </summary>
        /// <param name="members">The properties and fields whose values should not be de/serialized.</param>
        public JsonIgnoreMember(params string[] members)
            : this((System.Collections.Generic.ICollection<string>) members)
        {

        }

        /// <summary>
        /// Constructs a new JsonIgnoreMember attribute with the given property and field names.
        /// </summary>
        /// <param name="members">The properties and fields whose values should not be de/serialized.</param>
        public JsonIgnoreMember(System.Collections.Generic.ICollection<string> members)
        {
            // A null collection makes the HashSet constructor throw ArgumentNullException.
            Members = new System.Collections.Generic.HashSet<string>(members);
        }
    }

    /// <summary>
    /// When applied to a property or field, the member is included in the
    /// de/serialization data.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class JsonInclude : System.Attribute
    {
        /// <summary>
        /// Marker only. Its presence on a member is the whole meaning.
        /// </summary>
        public JsonInclude()
        {

        }
    }
}
