/*
 * Copies another Text's font size onto this object's Text once, at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextMatchSize : MonoBehaviour
{
    public Text textToMatch;

    void Start()
    {
        GetComponent<Text>().fontSize = textToMatch.fontSize;
    }
}
