/*
 * Turns drags on an on-screen stick into thrust and turning for the player ship. Dragging moves
 * the knob within a box above its rest point and stores normalised axes. Update applies those axes
 * every frame as impulses, so releasing the stick, which recentres the knob, stops the push.
 * OnEnable binds the current ship, which Update needs.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class JoystickMan : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler {

    private float axisX;
    private float axisY;
    public float moveRangeX;
    public float moveRangeY;

    [HideInInspector]
    public PlMan plMan;

    [HideInInspector]
    public GameObject hud;

    private Vector3 startPos;

    private Rigidbody2D phys;

    // Use this for initialization
    void Start () {
        startPos = gameObject.transform.position;
        RectTransform miniHolder = transform.parent.GetComponent<RectTransform>();

        // Converts the range fields from percentages of the parent rect to pixels; a parent 200
        // wide with moveRangeX 25 gives 50.
        moveRangeX = (miniHolder.rect.width * moveRangeX)/100;
        moveRangeY = (miniHolder.rect.height * moveRangeY)/100;
    }

    // Update is called once per frame
    void Update () {
        // Scaling by Time.deltaTime keeps the push per second steady at any frame rate, and a
        // positive axisX turns the ship clockwise.
        phys.AddForce(plMan.transform.up*axisY*plMan.accelSpeed*Time.deltaTime, ForceMode2D.Impulse );
        phys.AddTorque(-axisX * plMan.turnSpeed * Time.deltaTime, ForceMode2D.Impulse);

        plMan.ThrustAmount = axisY;
    }

    private void Move(PointerEventData data)
    {
        if (plMan) {

            float x = data.position.x - startPos.x;
            x = Mathf.Clamp(x, -moveRangeX, moveRangeX);
            float y = data.position.y - startPos.y;
            // y is clamped at 0, so the stick can only thrust forward; a drag 30 pixels right with
            // a 50-pixel range gives axisX 0.6.
            y = Mathf.Clamp(y, 0, moveRangeY);

            transform.position = new Vector3(startPos.x + x, startPos.y + y, 0);

            this.axisX = x / moveRangeX;
            this.axisY = y / moveRangeY;
        }
    }

    private void Move(float x, float y)
    {
        if (plMan) {

            y = Mathf.Clamp01(y);
            float moveX = x * moveRangeX;
            float moveY = y * moveRangeX;

            transform.position = new Vector3(startPos.x + moveX, startPos.y + moveY, 0);

            this.axisX = x;
            this.axisY = y;
        }
    }

    public void OnDrag(PointerEventData data)
    {
        Move(data);
    }

    public void OnPointerUp(PointerEventData data)
    {
        Move(0,0);
    }

    private void OnDisable()
    {
        OnPointerUp(null);
    }
    private void OnEnable()
    {
        if (GetComponentInParent<LvMan>().plMan)
        {
            plMan = GetComponentInParent<LvMan>().plMan;
            phys = plMan.gameObject.GetComponent<Rigidbody2D>();
        }
    }

    public void OnPointerDown(PointerEventData data) { }

}
