// Stand-in for LitJson's JsonIgnoreWhen, which the attributes in src/LitJson use and the LitJson
// package does not have.
using System;

namespace LitJson
{
    [Flags]
    public enum JsonIgnoreWhen
    {
        Serializing = 1,
        Deserializing = 2
    }
}
