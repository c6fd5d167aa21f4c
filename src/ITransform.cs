using UnityEngine;

/// <summary>
/// ITransform
/// </summary>
public interface ITransform
{
    /// <summary>
    /// Matches Component.transform, so any component can satisfy this without extra code.
    /// </summary>
    Transform transform { get; }

}    // ITransform
