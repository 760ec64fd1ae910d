/*
 * Checks the ship's controls and what they drive: the control scheme button, keyboard thrust and
 * turning, touchstick and touchpad drags, camera following, thruster trails and weapon fire.
 * Inputs go through Game.Do commands such as key, drag and up, and results are read from the
 * ship's rigidbody, its thrust and energy values and the effects holder. Keyboard returns a
 * started game switched to the keyboard scheme with the settings tab still open, so tests that
 * fire by key close the menu first.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlightTests
{
    static Game Keyboard()
    {
        Game g = Game.Started();
        // From the default Touchstick the first click gives Touchpad and the second Keyboard, the
        // order the cycle test checks.
        return g.Tab("SETTINGS").Do("click BtnControlScheme", "click BtnControlScheme");
    }

    [Fact]
    public void ControlSchemeButtonCyclesTheSchemesAndHidesFireForKeyboard()
    {
        using Game g = Game.Started();
        var fire = g.Get<CanvasGroup>("MenuConst/BtnFire");
        string[] names = { "Touchpad", "Keyboard", "Touchstick" };
        string[] objects = { "Touchpad", "Keyboard", "Touchstick" };
        // Three clicks go once round the cycle; for each scheme exactly one control object is
        // active, and the fire button is hidden and non-interactive only for Keyboard.
        for (int i = 0; i < 3; i++)
        {
            g.Tab("SETTINGS").Do("click BtnControlScheme");
            Assert.Equal(names[i], g.Text("TabSettings/BtnControlScheme/Text"));
            Assert.Equal(new[] { objects[i] }, g.Lv.ControlTypes.Where(o => o.activeSelf).Select(o => o.name));
            Assert.Equal(names[i] == "Keyboard" ? 0 : 1, fire.alpha);
            Assert.Equal(names[i] != "Keyboard", fire.interactable);
        }
    }

    [Fact]
    public void KeyboardThrustsAlongTheNoseAndTurnsClockwise()
    {
        using Game g = Keyboard();
        var body = g.Ship.GetComponent<Rigidbody2D>();
        float energy = g.Ship.Energy;
        // Reverse input gives no thrust and no backward motion.
        g.Do("key Vertical -1", "wait 0.5");
        Assert.Equal(0, g.Ship.ThrustAmount);
        Assert.True(body.velocity.y <= 0.01f);
        g.Do("key Vertical 1");
        Assert.Equal(1, g.Ship.ThrustAmount);
        // Thruster volume is 1 at full input and 0.6 at half, so it is not simply proportional.
        Assert.Equal(1, g.Ship.thrusterAudio.volume);
        g.Do("wait 1");
        Assert.True(body.velocity.y > 10 && System.Math.Abs(body.velocity.x) < 0.01f);
        // One second at full thrust costs 51 energy, compared after rounding to whole units.
        Assert.Equal(energy - 51, g.Ship.Energy, 0);
        g.Do("key Vertical 0.5");
        Assert.Equal(0.6f, g.Ship.thrusterAudio.volume, 3);
        // Positive Horizontal input gives negative angular velocity, which in Unity 2D is
        // clockwise, tilting the nose toward +x.
        g.Do("key Vertical 0", "key Horizontal 1", "wait 0.5");
        Assert.True(body.angularVelocity < 0);
        Assert.True(g.Ship.transform.up.x > 0);
    }

    [Fact]
    public void TouchstickDragSteersAndThrustsWithinItsRangeAndReleaseRecentres()
    {
        using Game g = Game.Started();
        var stick = GameObject.Find("Touchstick/Stick").transform;
        var body = g.Ship.GetComponent<Rigidbody2D>();
        // Dragging to (400, 400) clamps the stick to (210, 210), 60 units per axis from the (150,
        // 150) centre it returns to on release.
        g.Do("drag Touchstick/Stick 400 400");
        Assert.Equal(new Vector3(210, 210, 0), stick.position);
        g.Do("wait 0.5");
        Assert.Equal(1, g.Ship.ThrustAmount);
        Assert.True(body.angularVelocity < 0 && body.velocity.magnitude > 1);
        // Dragged straight below centre, the stick stays at (150, 150) and thrust drops to 0.
        g.Do("drag Touchstick/Stick 150 100");
        Assert.Equal(new Vector3(150, 150, 0), stick.position);
        Assert.Equal(0, g.Ship.ThrustAmount);
        // On release the stick recentres even though the last drag pointed up and right.
        g.Do("drag Touchstick/Stick 180 180", "up Touchstick/Stick");
        Assert.Equal(new Vector3(150, 150, 0), stick.position);
        Assert.Equal(0, g.Ship.ThrustAmount);
    }

    [Fact]
    public void TouchpadDragSteersTheShipTowardsTheStick()
    {
        using Game g = Game.Started();
        // One click moves from the default Touchstick to Touchpad; closing the menu then frees the
        // touch area.
        g.Tab("SETTINGS").Do("click BtnControlScheme", "click BtnMenu");
        var body = g.Ship.GetComponent<Rigidbody2D>();
        g.Do("drag Touchpad 150 300");
        // The pad's stick is clamped to 60 units above the (150, 150) centre, as the touchstick's
        // is.
        Assert.Equal(new Vector3(150, 210, 0), GameObject.Find("Touchpad/Stick").transform.position);
        g.Do("wait 0.1");
        Assert.Equal(1, g.Ship.ThrustAmount, 3);
        // Dragging right of centre turns clockwise, and thrust settles between 0.5 and 0.9 rather
        // than full.
        g.Do("drag Touchpad 210 150", "wait 0.5");
        Assert.True(body.angularVelocity < 0);
        Assert.InRange(g.Ship.ThrustAmount, 0.5f, 0.9f);
        g.Do("up Touchpad");
        Assert.Equal(0, g.Ship.ThrustAmount);
        Assert.Equal(new Vector3(150, 150, 0), GameObject.Find("Touchpad/Stick").transform.position);
    }

    [Fact]
    public void CameraEasesForTwoSecondsThenFollowsAndWidensWithSpeed()
    {
        // A fresh Game rather than Started, so the camera's eased start after BtnStart can be
        // observed from its first half second.
        using var g = new Game();
        g.Do("click BtnStart", "wait 0.5");
        Transform cam = GameObject.Find("LvMan/Camera").transform;
        Assert.InRange(cam.position.y, 1, 24);
        // smooth is on during the opening period and off by 2.1 s, after which the camera tracks
        // the ship exactly.
        Assert.True(g.Get<CamMan>("LvMan/Camera").smooth);
        g.Do("wait 1.6");
        Assert.False(g.Get<CamMan>("LvMan/Camera").smooth);
        g.Ship.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 25);
        g.Do("wait 5");
        Assert.Equal(g.Ship.transform.position.y, cam.position.y, 3);
        Assert.Equal(-10, cam.position.z);
        float speed = g.Ship.GetComponent<Rigidbody2D>().velocity.magnitude;
        // Zoom widens with speed: at 25 units/s the size is about 27.5 + 5 = 32.5, within one
        // unit.
        Assert.InRange(g.Get<Camera>("LvMan/Camera").orthographicSize, 27.5f + speed / 5 - 1f, 27.5f + speed / 5 + 1f);
        // The background scrolls with camera height at 5 / 10000 per unit, so y 150 gives an
        // offset of 0.075.
        Assert.Equal(cam.position.y * 5 / 10000, g.Get<MeshRenderer>("Camera/Background").material.mainTextureOffset.y, 4);
    }

    [Fact]
    public void ThrusterTrailsOfTheEnergyLevelFollowTheThrust()
    {
        using Game g = Keyboard();
        // Each thrust point holds exactly one Trail0 clone, sitting at the point's own position.
        foreach (Transform point in g.Ship.transform.Find("ThrustPoints"))
        {
            Assert.Equal(new[] { "Trail0(Clone)" }, point.Cast<Transform>().Select(t => t.name));
            Assert.Equal(point.position, point.GetChild(0).position);
        }
        var shower = g.Ship.transform.Find("ThrustPoints/Thrust0/Trail0(Clone)/Shower").GetComponent<ParticleSystem>();
        g.Do("key Vertical 1", "wait 0.1");
        // Under full thrust the shower widens from the idle radius 0.2 to 0.7 and emits 15 per
        // second.
        Assert.Equal(0.7f, shower.shape.radius, 3);
        Assert.Equal(15, shower.emission.rate.constant, 3);
        g.Do("key Vertical 0", "wait 0.1");
        Assert.Equal(0.2f, shower.shape.radius, 3);
    }

    [Fact]
    public void FireShootsAtOnceThenAtTheWeaponRateFromTheGunsInTurn()
    {
        using Game g = Keyboard();
        // Closes the settings menu that Keyboard leaves open, then waits so fire input reaches the
        // ship.
        g.Do("click BtnMenu", "wait 1");
        float energy = g.Ship.Energy;
        // Energy per shot, about 6.47.
        float cost = (Mathf.Sqrt(5) + 1) * 2;
        g.Do("key Fire1 1");
        Transform fx = g.Lv.fxHolder.transform;
        // The first shot leaves at once, from Gun1.
        Assert.Equal(new[] { "Laser0001" }, fx.Cast<Transform>().Select(t => t.name));
        Assert.Equal(g.Ship.transform.Find("GunPoints/Gun1").position.x, fx.GetChild(0).position.x, 3);
        g.Do("wait 1.05");
        // Four more shots follow within 1.05 s, alternating guns so the second comes from Gun0,
        // and five shots' energy is spent.
        Assert.Equal(5, fx.childCount);
        Assert.Equal(g.Ship.transform.Find("GunPoints/Gun0").position.x, fx.GetChild(1).position.x, 3);
        Assert.Equal(energy - 5 * cost, g.Ship.Energy, 1);
        var bolt = fx.GetChild(0).GetComponent<BulletMan>();
        g.Do("key Fire1 0");
        float y = bolt.transform.position.y;
        g.Do("wait 0.5");
        Assert.Equal(5, fx.childCount);
        // A bolt keeps flying at its own speed after release; that speed lies between 50 and 75.
        Assert.Equal(y + bolt.speed * 0.5f, bolt.transform.position.y, 1);
        Assert.InRange(bolt.speed, 60 / 1.2f, 60 / 0.8f);

        // With energy at twenty shots' worth, the press posts the insufficient energy note and
        // fires nothing.
        g.Ship.Energy = cost * 20;
        g.Do("key Fire1 1");
        Assert.Contains("[INSUFFICIENT ENERGY]", g.Notes);
        Assert.Equal(5, fx.childCount);
    }

    [Fact]
    public void FireButtonFiresWhileHeldAndHidingItStops()
    {
        using Game g = Game.Started();
        // Dragging onto BtnFire acts as a held press: one shot at once and one more within 0.3 s;
        // releasing stops fire.
        g.Do("click BtnMenu", "wait 1", "drag BtnFire 600 100", "wait 0.3");
        Assert.Equal(2, g.Lv.fxHolder.transform.childCount);
        g.Do("up BtnFire", "wait 0.5");
        Assert.Equal(2, g.Lv.fxHolder.transform.childCount);
        // A new press fires one bolt; deactivating the button must end the hold, so no more shots
        // follow.
        g.Do("drag BtnFire 600 100");
        GameObject.Find("MenuConst/BtnFire").SetActive(false);
        g.Do("wait 0.5");
        Assert.Equal(3, g.Lv.fxHolder.transform.childCount);
    }
}
