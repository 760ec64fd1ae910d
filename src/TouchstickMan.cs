/*
 * Virtual joystick that steers the player ship. Dragging moves the knob within moveRange of its
 * rest position. Each frame, the knob's direction becomes torque turning the ship toward that
 * heading plus a forward impulse, and the resulting thrust is published as PlMan.ThrustAmount.
 * OnEnable records the rest position and takes PlMan and its Rigidbody2D from LvMan. Releasing or
 * disabling snaps the knob back and stops the turning. TouchstickPadMan forwards drags from a
 * larger pad area.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchstickMan : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public float moveRange;

    [HideInInspector]
    public PlMan plMan;
    [HideInInspector]
    public GameObject hud;

    private Vector3 startPos;
    private Rigidbody2D phys;
    private float magnitude;
    private bool rotating;

    void Start()
    {
        // moveRange is entered as a percentage of the parent's height. For example, 20 on a parent
        // 500 high becomes 100.
        this.moveRange = (transform.parent.GetComponent<RectTransform>().rect.height) * moveRange / 100;
    }

    void Update()
    {
        float thrustAmount = 0;
        if (this.rotating)
        {
            Vector3 lookAt = transform.position - startPos;
            Vector3 currentDir = plMan.transform.up;
            Vector3 cross = Vector3.Cross(lookAt, currentDir);
            float signCZ = Mathf.Sign(cross.z);
            // Gives the signed angle from the ship's heading to the knob's direction, taking its
            // sign from the z of the cross product.
            float angle = Vector2.Angle(lookAt, currentDir) * -signCZ;
            phys.AddTorque(angle * (plMan.turnSpeed / 100));
            // Thrust is full when the ship faces the knob and falls to 0 when it faces away. For
            // example, an angle of 90 with magnitude 1 gives 0.5, so the value always stays
            // between 0 and 1.
            thrustAmount = (180 - Mathf.Abs(angle)) / 180 * magnitude;
        }
        phys.AddForce(plMan.transform.up * thrustAmount * this.plMan.accelSpeed * Time.deltaTime, ForceMode2D.Impulse);
        this.plMan.ThrustAmount = thrustAmount;
    }

    private void Move(PointerEventData data)
    {
        this.Move(data.position.x, data.position.y);
    }

    public void Move(float x, float y)
    {
        Vector3 newPos = new Vector3(x, y);
        // Gives distance over range, clamped to 0..1: for example, 50 away with a range of 100
        // gives 0.5. The knob itself is held on or inside the range circle.
        this.magnitude = Mathf.Clamp01((newPos - this.startPos).magnitude / this.moveRange);
        transform.position = (this.startPos + Vector3.ClampMagnitude(newPos - this.startPos, this.moveRange));
    }

    public void OnDrag(PointerEventData data)
    {
        this.rotating = true;
        this.Move(data);
    }

    public void OnPointerUp(PointerEventData data)
    {
        this.rotating = false;
        this.Move(this.startPos.x, this.startPos.y);
    }

    void OnDisable()
    {
        // Passing null works because OnPointerUp never reads its argument.
        OnPointerUp(null);
    }

    void OnEnable()
    {
        this.startPos = gameObject.transform.position;
        // plMan and phys are refreshed only when LvMan has a plMan.
        if (GetComponentInParent<LvMan>().plMan)
        {
            this.plMan = GetComponentInParent<LvMan>().plMan;
            this.phys = plMan.gameObject.GetComponent<Rigidbody2D>();
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
    }
}
