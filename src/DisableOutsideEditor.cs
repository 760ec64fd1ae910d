/*
 * Keeps its object only when the android flag is set; otherwise it destroys the object at start.
 */
using UnityEngine;

public class DisableOutsideEditor : MonoBehaviour
    {
        public bool editor;
        public bool android;
        public bool apple;
        public bool webGL;
        bool visable;

        void Start()
            {
            // Starts false, so the object is removed unless the check below turns it on.
            visable = false;

            if ( android )
                {  visable = true;  }

            if ( !visable )
                {  Destroy( gameObject );  }
            }
    }
