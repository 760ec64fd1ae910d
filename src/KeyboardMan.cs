/*
 * Drives the player ship from the Horizontal and Vertical input axes, and hides the touch fire
 * button while it is active.
 */
using UnityEngine;

public class KeyboardMan : MonoBehaviour {

    [HideInInspector]
    public PlMan plMan;

    private Rigidbody2D phys;
    public CanvasGroup fireButtonCG;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {
        float axisX = Input.GetAxis("Horizontal");
        // Clamping to 0..1 ignores backward input, so the ship only thrusts forward.
        float axisY = Mathf.Clamp01(Input.GetAxis("Vertical"));

        phys.AddForce(plMan.transform.up * axisY * plMan.accelSpeed * Time.deltaTime, ForceMode2D.Impulse);
        phys.AddTorque(-axisX * plMan.turnSpeed * Time.deltaTime, ForceMode2D.Impulse);

        plMan.ThrustAmount = axisY;
    }

    private void OnDisable()
    {
        fireButtonCG.alpha = 1;
        fireButtonCG.interactable = true;
    }
    private void OnEnable()
    {
        fireButtonCG.alpha = 0;
        fireButtonCG.interactable = false;

        // The ship is bound only if LvMan has one, and Update relies on that binding.
        if (GetComponentInParent<LvMan>().plMan)
        {
            plMan = GetComponentInParent<LvMan>().plMan;
            phys = plMan.gameObject.GetComponent<Rigidbody2D>();
        }
    }
}
