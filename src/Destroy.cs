/*
 * Gives other code a public method that destroys the object this component is on.
 */
using UnityEngine;

public class Destroy : MonoBehaviour
    {
    public void DestroySelf()
        {
        Destroy( gameObject );
        }
    }
