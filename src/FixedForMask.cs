using UnityEngine;

/// <summary>
/// Holds no behaviour; LastUpdate is not a Unity message, so it is never called.
/// </summary>
public class FixedForMask : MonoBehaviour
    {
    // Use this for initialization
    void Start()
        {
        }

    void LastUpdate()
        {
        }
    }
