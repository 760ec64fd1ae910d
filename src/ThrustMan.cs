/*
 * Component whose Start and Update contain no code.
 */
using UnityEngine;

public class ThrustMan : MonoBehaviour
{

    void Start()
    {
    }

    void Update()
    {
    }
}
