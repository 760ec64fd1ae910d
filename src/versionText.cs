/*
 * Shows "Version " followed by the application's version on this object's Text at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class versionText : MonoBehaviour {
    void Start()
    {
        GetComponent<Text>().text = "Version " + Application.version;
    }
}
