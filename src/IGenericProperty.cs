using UnityEngine;

/// <summary>
/// IGenericProperty
/// </summary>
public interface IGenericProperty
{
    /// <summary>
    /// Read-only here; implementers expose the name but cannot be assigned through this interface.
    /// </summary>
    string propertyName
    {
        get;
    }

}    // IGenericProperty
