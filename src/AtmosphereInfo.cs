using UnityEngine;

/// <summary>
/// Settings of the atmosphere shell
/// </summary>
[System.Serializable]
public struct AtmosphereInfo
{
    /// <summary>
    /// Serialized fields: renaming any of them drops values already saved in scenes or assets.
    /// </summary>
    public float rim;
    public float refration;
    public float border;
    public float size;
}
