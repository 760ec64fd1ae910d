using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class PlMan : MonoBehaviour {
	public float accelSpeed;

	public float turnSpeed;

	public float accelDrag;

	float thrustAmount;

	[HideInInspector]
	public float speed;

	CircleCollider2D lootMag;

	LvMan lvMan;

	public List<AudioClip> sounds;

	PlaySound playSound;

	[HideInInspector]
	public bool firing;

	bool fireReady = true;

	int currentGun = 1;
	List<Transform> gunPoints = new List<Transform>();
	List<Transform> thrustPoints = new List<Transform>();

	bool damageable;
	bool buffered;
	public float hull;
	float energy;

	/// <summary>
	/// The hull rect.
	/// </summary>
	RectTransform hullRect;
	/// <summary>
	/// The Hull UI image.
	/// </summary>
	Image hullHolderImg;
	/// <summary>
	/// The Hull button image.
	/// </summary>
	Image hullBtnImage;

	/// <summary>
	/// The energy rect.
	/// </summary>
	RectTransform energyRect;
	/// <summary>
	/// The Energy UI image.
	/// </summary>
	Image energyHolderImg;
	/// <summary>
	/// The Energy button image.
	/// </summary>
	Image energyBtnImage;

	/// <summary>
	/// The Energy text.
	/// </summary>
	Text energyText;
	/// <summary>
	/// The position of the ENergy text object
	/// </summary>
	RectTransform energyTextRect;

	public AudioClip lowHullSound;
	public AudioClip lowEnergySound;

	[HideInInspector]public AudioSource thrusterAudio;

	Rigidbody2D phys;

	/// <summary>
	/// Gets or sets the thrust amount, modifies the thruster audios volume 
	/// </summary>
	/// <value>The thrust amount.</value>
	public float ThrustAmount {
		get {
			return thrustAmount;
		}
		set {
			thrustAmount = value;
			// The thruster audio never goes fully quiet; with zero thrust it plays at 0.1.
			thrusterAudio.volume = thrustAmount + 0.1f;
		}
	}


	/// <summary>
	/// These are looked up on each access rather than cached.
	/// </summary>
	private WeaponMan wepMan {
		get{
			return GetComponentInParent<WeaponMan> ();
		}
	}

	private SaveMan saveMan{
		get{
			return GetComponentInParent<SaveMan> ();
		}
	}

	private ShopMan shopMan{
		get{
			return GetComponentInParent<ShopMan> ();
		}
	}

	private InvMan invMan {
		get{
			return GetComponentInParent<InvMan> ();
		}
	}

	public float MaxHull {
		get {
			return shopMan.hullUpgrades [shopMan.HullLv].value;
		}
	}

	/// <summary>
	/// Gets or sets the health of the player, also refreshes the health UI
	/// </summary>
	/// <value>The hp.</value>
	public float Hull {
		get{ return hull; }
		set {
			// While not damageable or buffered, every write is ignored, healing and repairs included.
			if(!damageable || buffered)
				return;

			// Any drop starts a 0.3 s window in which further changes are ignored.
			if(value<hull)
				StartCoroutine("DamageBuffer");

			// When the value is zero or less, PlayerDeath runs and hull keeps its old value.
			if(value <= 0){			
				lvMan.PlayerDeath();
			}			
			else if(value >= MaxHull){
				hull = MaxHull;
			} else {
				hull = value;
			}

			RefreshHullUI ();
		}
	}

	/// <summary>
	/// Gets the hull percent as a number between 0-100.
	/// </summary>
	/// <value>The hull percent.</value>
	public float HullPercent{
		get{
			return ((hull/MaxHull)*100);
		}
	}

	/// <summary>
	/// Gets the total energy a player has
	/// </summary>
	/// <value>The maximum energy value.</value>
	public float MaxEnergy{
		get{
			return shopMan.energyUpgrades [shopMan.EnergyLv].value;
		}
	}

	/// <summary>
	/// Gets or sets the energy, refreshing the UI
	/// </summary>
	/// <value>The energy amount.</value>
	public float Energy {
		get{ return energy; }
		set {
			if(!damageable)
				return;

			// When energy reaches zero or less, PlayerDeath runs and energy keeps its old value.
			if(value<=0){
				lvMan.PlayerDeath();
			}
			else if(value >= MaxEnergy){
				energy = MaxEnergy;
			} else {
				energy = value;
			}

			RefreshEnergyUI ();
		}
	}

	/// <summary>
	/// Gets the energy as a number between 0-100
	/// </summary>
	/// <value>The energy value percent of total 0-100.</value>
	public float EnergyPercent{
		get {
			return ((energy / MaxEnergy) * 100);
		}
	}

	/// <summary>
	/// Refreshs the UI for the Hull and Energy sliders.
	/// </summary>
	public void RefreshUI(){
		// Writing each value back to itself re-clamps it to the current maximum and redraws the
		// bars. Hull is skipped while not damageable or buffered.
		Energy = Energy;
		Hull = Hull;
	}

	/// <summary>
	/// Gets the cargo hold total
	/// </summary>
	/// <value>The cargo max.</value>
	public float MaxCargo{
		get{
			return shopMan.cargoValue;
		}
	}


	float rectHeight{
		get{
			return lvMan.rectHeight;
		}
	}

	Animator anim{
		get{
			return gameObject.GetComponent<Animator> ();
		}
	}

	/// <summary>
	/// Makes the player out of reach of damage for .3s
	/// </summary>
	/// <returns>The buffer.</returns>
	IEnumerator DamageBuffer(){
		buffered = true;
		yield return new WaitForSeconds (0.3f);
		buffered = false;
	}

	/// <summary>
	/// Checks the health of the player to coordinate annoucements, and changes colors of the UI and plays sounds for obers
	/// </summary>
	/// <returns>The hull level.</returns>
	IEnumerator CheckHullLevel(){
		while (true) {
			// Each pass waits 1 s, then waits 1 s more either inside the warning branch or in the
			// else, so one check happens about every 2 s.
			yield return new WaitForSeconds (1);
			if (HullPercent < 50) {
				hullHolderImg.color = hullBtnImage.color = new Color (1, 0.5f, 0);
				yield return new WaitForSeconds (1);
				// Below 50% the bar turns orange; if it is still below 25% a second later it turns
				// red and the low-hull alarm plays.
				if(HullPercent<25){
					hullHolderImg.color = hullBtnImage.color = Color.red;
					playSound.NewSound(lowHullSound);
				}
			} else {
				hullHolderImg.color = hullBtnImage.color = Color.white;
				yield return new WaitForSeconds (1);
			}
		}
	}

	/// <summary>
	/// Checks the energy of the player to coordinate annoucements, and changes colors of the UI and plays sounds for obers
	/// </summary>
	/// <returns>The energy level.</returns>
	IEnumerator CheckEnergyLevel(){
		yield return new WaitForSeconds (1);
		while (true) {
			yield return new WaitForSeconds (1);
			if (EnergyPercent < 50) {
				energyHolderImg.color = energyBtnImage.color = new Color (1, 0.5f, 0);
				yield return new WaitForSeconds (1);
				if(EnergyPercent<25){
					playSound.NewSound(lowEnergySound);
					energyHolderImg.color = energyBtnImage.color = Color.red;
				}
			} else {
				energyHolderImg.color = energyBtnImage.color = Color.white;
				yield return new WaitForSeconds (1);
			}
		}
	}

	/// <summary>
	/// Stops the danger coroutes.
	/// </summary>
	public void StopDangerCoroutes(){
		// These string-started coroutines can only be stopped by their names.
		StopCoroutine ("CheckHullLevel");
		hullHolderImg.color = Color.white;
		StopCoroutine ("CheckEnergyLevel");
		energyHolderImg.color = Color.white;
	}

	/// <summary>
	/// Refreshs the hull UI.
	/// </summary>
	void RefreshHullUI(){
		if(hudActive)
			hullRect.offsetMax = new Vector2 (0, -(rectHeight * (1 - (hull / MaxHull))));
	}

	/// <summary>
	/// Refreshs the energy UI.
	/// </summary>
	void RefreshEnergyUI(){
		if (hudActive) {
			// "0000" pads to four digits, so 37.6 shows as "0038".
			energyText.text = energy.ToString ("0000");
			Vector2 position = new Vector2 (0, -(rectHeight * (1 - (energy / MaxEnergy))));
			energyRect.offsetMax = position;
			energyTextRect.offsetMax = position;
			energyTextRect.offsetMin = position;
		}
	}

	/// <summary>
	/// Refreshs the size of the loot magnet.
	/// </summary>
	/// <param name="lv">the current cargoLv from save</param>
	public void RefreshLootMagSize(int lv){
		if(lv>0)
			lootMag.radius = ((lv * 2.2f) + 3);
	}

	void Awake() {
		foreach (Transform t in gameObject.transform.FindChild("GunPoints")) {
			gunPoints.Add (t);
		}
		foreach (Transform t in gameObject.transform.Find("ThrustPoints")) {
			thrustPoints.Add (t);
		}
		lootMag = gameObject.transform.Find ("LootMag").GetComponent<CircleCollider2D>();
		thrusterAudio = gameObject.GetComponent<AudioSource> ();

		// This uses shopMan and saveMan through GetComponentInParent, so the parents must already
		// hold those components.
		NewThrusters (true);

		lvMan = GameObject.Find("LvMan").GetComponent<LvMan>();
		hullRect = GameObject.Find("Hull/Mask/Fill").GetComponent<RectTransform>();
		hullHolderImg = GameObject.Find("Hull/Holder").GetComponent<Image>();
		hullBtnImage = lvMan.hullBtnImage;

		energyRect = GameObject.Find("Energy/Mask/Fill").GetComponent<RectTransform>();
		energyHolderImg = GameObject.Find("Energy/Holder").GetComponent<Image>();
		energyBtnImage = lvMan.energyBtnImage;

		energyText = GameObject.Find ("Energy/TextHolder/Text").GetComponent<Text> ();
		energyTextRect = GameObject.Find("Energy/TextHolder").GetComponent<RectTransform>();

		playSound = gameObject.AddComponent<PlaySound> ();

		RefreshLootMagSize (saveMan.current.cargoLv);
	}

	/// <summary>
	/// Deletes and then creates new thruster tails to match the current energyLv
	/// </summary>
	/// <param name="instance">If set to <c>true</c> create a new trail based on energyLv</param>
	public void NewThrusters(bool instance){
		foreach (Transform t in thrustPoints) {
			foreach (Transform c in t) {
				Destroy (c.gameObject);
			}
			if(instance)
				Instantiate (shopMan.trails [saveMan.current.energyLv], t.position, Quaternion.identity, t);
		}
	}

	public bool hudActive;

	void Start() {
		damageable = true;
		hudActive = true;

		// Loading must happen before the hull and energy are filled, because their maximums come
		// from the shop levels.
		GetComponentInParent<ShopMan> ().LoadGame ();

		// damageable is set just above, because these setters ignore writes otherwise.
		Energy = MaxEnergy;
		Hull = MaxHull;

		phys = gameObject.GetComponent<Rigidbody2D> ();

		StartCoroutine("CheckHullLevel");
		StartCoroutine("CheckEnergyLevel");
	}

	void Update(){
		speed = phys.velocity.magnitude;
		// Drag grows with speed; at low speed it goes negative by up to 0.05.
		phys.drag = (speed * accelDrag) - 0.05f;
		phys.angularDrag = (Mathf.Abs(phys.angularVelocity) / 7) - 0.5f;

		// Drain happens once per frame, not per second, so the loss depends on frame rate.
		Energy -= thrustAmount;
	}

	public AudioClip regenSFXStart;
	public AudioClip regenSFXEnd;

	bool doingRecharge = false;
	public void Recharge(float amount, bool free){
		// A paid recharge is refused while one is already running, but a free one can overlap it.
		if (doingRecharge && !free)
			return;

		float End;
		if (Energy + amount > MaxEnergy) {
			End = MaxEnergy;
		} else {
			End = Energy + amount;
		}
		// The cost is 10% of the energy actually added, rounded down; for example, going from 400
		// to 1000 costs 60.
		int cost = (int)((End - Energy) * 0.1f);

		if (free) {
			StartCoroutine ( RechargeLoop (End) );
		} else {
			if (saveMan.AttemptPay (cost))
				StartCoroutine ( RechargeLoop (End) );
		}
	}

	public void Recharge(bool free){
		Recharge (MaxEnergy, free);
	}

	IEnumerator RechargeLoop(float end){
		doingRecharge = true;
		playSound.NewSound (regenSFXStart);
		// Stopping one unit short avoids a long tail, because each step shrinks as energy rises.
		while (Energy < end - 1) {
			// Each step adds 1% of (max - 0.8×energy); for example, with max 1000 and energy 500
			// the step is 6.
			Energy += (MaxEnergy - (Energy * 0.8f)) / 100;
			yield return null;
		}
		playSound.NewSound (regenSFXEnd);
		doingRecharge = false;
	}

	bool doingRepair = false;
	public void Repair(float amount, bool free){
		if (doingRepair && !free)
			return;
		float End;
		if (Hull + amount > MaxHull) {
			End = MaxHull;
		} else {
			End = Hull + amount;
		}
		// Repair costs 8% of the hull actually added, rounded down.
		int cost = (int)((End - Hull) * 0.08f);

		if (free) {
			StartCoroutine ( RepairLoop (End) );
		} else {
			if (saveMan.AttemptPay (cost))
				StartCoroutine ( RepairLoop (End) );
		}
	}
		
	public void Repair(bool free){
		Repair (MaxHull, free);
	}

	IEnumerator RepairLoop(float end){
		// The maximum is fixed at the start, so an upgrade during a repair does not change the
		// step size.
		float maxHull = MaxHull;
		doingRepair = true;
		playSound.NewSound (regenSFXStart);
		// There is no margin here; this relies on the Hull setter clamping at MaxHull to reach the
		// end value. While not damageable or buffered, no step applies.
		while (Hull < end) {
			Hull += (maxHull - (Hull * 0.8f)) / 100;
			yield return null;
		}
		playSound.NewSound (regenSFXEnd);
		doingRepair = false;
	}

	public GameObject hitExplosionPrefab;

	void OnCollisionEnter2D (Collision2D coll) {
		if (coll.gameObject.tag == "enemy") {
			// Only impacts faster than 8 deal damage. Damage equals impact speed × enemy
			// startHealth / 100, applied to both sides.
			if (coll.relativeVelocity.magnitude > 8) {
				float damage = coll.relativeVelocity.magnitude * coll.gameObject.GetComponent<EnemyMan> ().startHealth / 100;
				// The enemy's mass sets the volume, capped at 1 from 1500 upward; the effect size
				// is the same value held between 0.2 and 1, then scaled by 1.4.
				float massScale = Mathf.Clamp01 (coll.gameObject.GetComponent<Rigidbody2D> ().mass / 1500);
				GameObject hitExplosion = Instantiate (hitExplosionPrefab, coll.contacts [0].point, Quaternion.identity, lvMan.fxHolder.transform);
				float scaler = (Mathf.Clamp (massScale, 0.2f, 1)) * 1.4f;
				hitExplosion.transform.FindChild ("Effect").transform.localScale = new Vector3 (scaler, scaler, scaler);
				hitExplosion.GetComponent<AudioSource> ().volume = massScale;
				if (coll.gameObject.tag == "enemy")
					coll.gameObject.GetComponentInParent<EnemyMan> ().Health -= damage;
				Hull -= damage;
			}
		}
	}
	
	public void PickUpLoot(int index, GameObject coll){
		// Only one item is added per pickup, so held loot can reach MaxCargo but not go past it.
		if (invMan.totalLoot < MaxCargo) {
			invMan.loots [index].held++;
			invMan.RefreshUI (index);
			playSound.NewSound (sounds [0]);
			Destroy (coll.gameObject);
		} else {
			ObjectFactory.NewNote ("Inventory Full");
		}
	}

	public void Fire() {
		if (firing) {
			firing = true;
			if (fireReady) {

				float cost = ((Mathf.Sqrt(shopMan.wepUpgrades[shopMan.WepLv].value)+1) * 2);
				// Firing needs 20× the shot cost in reserve; for example, with a weapon value of 9
				// the cost is (3+1)×2 = 8, so more than 160 energy is needed.
				if (energy > cost * 20) {
					// Shots rotate through the gun points in turn.
					Transform firePoint = gunPoints[currentGun % gunPoints.Count];
					Energy -= cost;
					wepMan.Fire (shopMan.WepLv, firePoint);
					StartCoroutine (Reload (wepMan.weapons[shopMan.WepLv].fireRate, shopMan.WepLv));
					currentGun++;
				} else {
					ObjectFactory.NewNote ("Insufficient Energy");
				}
			}
		}
	}

	/// <summary>
	/// Reloads Fire method based on weapon lvl
	/// </summary>
	/// <returns>The short s for reloading</returns>
	/// <param name="reloadTime">Weapons fireRate.</param>
	/// <param name="index">current weapon level</param>
	IEnumerator Reload(float reloadTime, int index) {
		fireReady = false;
		yield return new WaitForSeconds(reloadTime);
		fireReady = true;
		// Holding fire chains the next shot right after the reload ends.
		if (firing) {
			Fire ();
		}
	}

	public void Kill(bool res){
		damageable = false;
		NewThrusters (false);
		anim.Play ("explodeShip");
		if (res)
			Invoke ("Respawn", 7f);
	}

	public void Respawn(){		
		lvMan.PlayerRespawn ();
	}

	public GameObject teleEffect;
	public AudioClip teleSound;
	public bool canTele = true;

	public void TeleHome(){
		StartCoroutine (TeleCorout());
	}

	IEnumerator TeleCorout(){
		damageable = false;
		playSound.NewSound (teleSound);
		GameObject tEffect = Instantiate (teleEffect, gameObject.transform.position, gameObject.transform.rotation, lvMan.fxHolder.transform);
		tEffect.transform.parent = gameObject.transform;
		yield return new WaitForSeconds (3.55f);
		Fade ();
		// The first Fade starts a fade-out; waiting for fadeable makes sure it finishes before the
		// move and the fade-in.
		while (!fadeable) {
			yield return null;
		}
		transform.position=lvMan.coreTrans();
		Fade ();
		lvMan.LeaveBase ();
		yield return new WaitForSeconds (6);
		Destroy (tEffect);
		damageable = true;
	}

	bool fadeable = true;
	bool fadeDirection = false;

	public void Fade(){
		if (!fadeable)
			return;

		fadeable = false;
		// The collider is turned off for a fade-out and back on for a fade-in.
		GetComponent<Collider2D> ().enabled = fadeDirection;
		StartCoroutine (FadeOutCorout (GetComponent<SpriteRenderer> ()));
	}

	public IEnumerator FadeOutCorout(SpriteRenderer sprite){
		// Each step waits about 0.00067 s, so the ten steps of 0.1 alpha take roughly ten frames.
		float fSpeed = 0.00066666666f;

		if (!fadeDirection) {
			float alpha = 1;
			while (alpha > 0) {
				alpha -= 0.1f;
				sprite.color = new Color (1, 1, 1, alpha);
				yield return new WaitForSeconds (fSpeed);
			}
		} else {
			float alpha = 0;
			while (alpha < 1) {
				alpha += 0.1f;
				sprite.color = new Color (1, 1, 1, alpha);
				yield return new WaitForSeconds (fSpeed);
			}
		}
		// The direction flips only after the fade finishes, so the next Fade call goes the other
		// way.
		fadeDirection = !fadeDirection;
		fadeable = true;
	}
}
