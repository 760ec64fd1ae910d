/*
 * Starts and stops the player's firing from both the Fire1 input and pointer presses on this UI
 * element. Pressing sets the firing flag and fires one shot at once. Releasing, or disabling this
 * component, clears the flag so firing can't stay stuck on. Every use of plMan is guarded because
 * it is assigned from outside.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class FireButtonMan : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
    [HideInInspector]
    public PlMan plMan;

	void Update () 
        {
        if ( Input.GetButtonDown( "Fire1" ) )
            {  StartFiring();  }
        if ( Input.GetButtonUp( "Fire1" ) && plMan )
            {  plMan.firing = false;  }
        }

    void StartFiring()
        {
        if ( plMan )
            {
            plMan.firing = true;
            plMan.Fire();
            }
        }

    public void OnPointerDown( PointerEventData eventData )
        {
        StartFiring();
        }

    public void OnPointerUp( PointerEventData eventData )
        {
        if ( plMan )
            {  plMan.firing = false;  }
        }

    void OnDisable()
        {
        if ( plMan )
            {  plMan.firing = false;  }
            
        }
    }
