// Stand-in for the UnitySerializer kit's SerializeThis attribute: marks a private field to be saved.
using System;

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public class SerializeThis : Attribute
{
}
