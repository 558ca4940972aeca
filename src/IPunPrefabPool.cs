using UnityEngine;

/// <summary>
/// Defines how networked objects are instantiated and destroyed.
/// </summary>
public interface IPunPrefabPool
{
    /// <summary>
    /// The new object starts at the given position and rotation; prefabId selects what to create.
    /// </summary>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    void Destroy(GameObject gameObject);
}
