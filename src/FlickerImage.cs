/*
 * Makes a UI element flicker: it now and then dims its CanvasGroup alpha to 0.7–0.9 and eases back
 * to full.
 */
using UnityEngine;

public class FlickerImage : MonoBehaviour
    {
    CanvasGroup cg;
    float t = 0;
    float alphaEnd = 1;
    float alphaNow = 1;
    /// <summary>
    /// When false, Update leaves the alpha alone.
    /// </summary>
    bool blEnabled = true;

    // Use this for initialization
    void Start()
        {
        if ( GetComponent<CanvasGroup>() )
            {  cg = gameObject.GetComponent<CanvasGroup>();  }
        else
            {  cg = gameObject.AddComponent<CanvasGroup>();  }
        }

    public void SwitchEnabled( bool b )
        {
        blEnabled = b;
        // Resets alpha to full; the target and timer are left as they were.
        cg.alpha = 1;
        }

    void Update()
        {
        if ( blEnabled )
            {
            alphaNow = cg.alpha;

            if ( alphaNow != alphaEnd )
                {
                t = t + Time.deltaTime;
                // Lerps from the current alpha each frame with a growing t, so the fade speeds up
                // and lands exactly on the target once t reaches 1, which lets the equality check
                // pass.
                cg.alpha = Mathf.Lerp( alphaNow, alphaEnd, t );
                }
            else
                {
                t = 0;
                // After a dim target is reached, the next target is full brightness.
                if ( alphaEnd != 1 )
                    {  alphaEnd = 1;  }
                // About a 0.8% chance per frame to start a new dip, which overrides the return to
                // full set just above.
                if ( Random.value < 0.008 )
                    {
                    alphaEnd = Random.Range( 0.7f, 0.9f );
                    }
                }
            }
        }
    }
