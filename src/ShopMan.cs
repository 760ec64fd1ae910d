/*
 * Runs the in-game shop, with four upgrade tracks (hull, energy, cargo, weapon), three consumable
 * items, and a set of shop screens cycled by one button. Every level and item count lives in the
 * current record of the SaveMan on the same GameObject. Each property setter writes that record
 * and then refreshes its own UI panel, so labels follow any change of value. Purchases go through
 * SaveMan.AttemptPay and change state only when it returns true. LoadGame assigns each stored
 * value back to itself, purely to run those setters and rebuild the UI from a loaded record.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShopMan : MonoBehaviour {
    public Text energyText;
    [HideInInspector]
    public PlMan plMan;
    /// <summary>
    /// Parent whose children named Hull, Energy, Cargo and Weapon hold each track's name and value
    /// labels and its BtnBuy/Cost label.
    /// </summary>
    public Transform top;
    public List<GameObject> ships;
    /// <summary>
    /// Index is the level: entry 0 is the starting level, and entry n is reached after n purchases.
    /// The last entry is the maximum, and the same layout applies to the other three upgrade lists.
    /// </summary>
    public List<ShopMan.Upgrade> hullUpgrades;
    public List<GameObject> trails;
    public List<ShopMan.Upgrade> energyUpgrades;
    /// <summary>
    /// Both cargo labels get the same "/ capacity" text whenever CargoLv is set.
    /// </summary>
    public Text cagroMaxText;
    public Text cagroMaxTextConst;
    /// <summary>
    /// Capacity of the current cargo level, truncated from the float upgrade value.
    /// </summary>
    public int cargoValue;
    public List<ShopMan.Upgrade> cargoUpgrades;
    public List<ShopMan.Upgrade> wepUpgrades;
    public GameObject itemScreen;
    /// <summary>
    /// Item prices are written into the item screen in Start and charged by the matching Buy
    /// method.
    /// </summary>
    public int itemRepairCost;
    public int itemRechargeCost;
    public int itemTeleCost;
    /// <summary>
    /// Only one screen is active at a time; the switch button's label names the screen that comes
    /// next.
    /// </summary>
    public List<ShopMan.Screen> screenList;
    public Text buttonText;
    private int currentScreen;
    public Text itemRepairText;
    public Text itemRechargeText;
    public Text itemTeleText;

    /// <summary>
    /// Looked up on every access, so a SaveMan must sit on the same GameObject whenever any level
    /// or item property is used.
    /// </summary>
    private SaveMan saveMan
    {
        get { return GetComponent<SaveMan>(); }
    }

    private WeaponMan wepMan
    {
        get { return GetComponent<WeaponMan>(); }
    }

    public int HullLv
    {
        get
        {
            return this.saveMan.current.hullLv;
        }
        // The value must be a valid index into hullUpgrades, because changeText reads that entry
        // and the next one. Setting the same value again still redraws the panel.
        set
        {
            this.saveMan.current.hullLv = value;
            this.changeText(this.top.Find("Hull"), this.hullUpgrades, this.saveMan.current.hullLv, false);
        }
    }

    public int EnergyLv
    {
        get
        {
            return this.saveMan.current.energyLv;
        }
        set
        {
            this.saveMan.current.energyLv = value;
            this.changeText(this.top.Find("Energy"), this.energyUpgrades, this.saveMan.current.energyLv, false);
        }
    }

    public int CargoLv
    {
        get
        {
            return this.saveMan.current.cargoLv;
        }
        set
        {
            this.saveMan.current.cargoLv = value;
            // For example, a cargo entry with value 25.7 gives cargoValue 25, while the labels
            // show "/ 25.7".
            this.cargoValue = (int)this.cargoUpgrades[value].value;
            this.cagroMaxText.text = (this.cagroMaxTextConst.text = "/ " + this.cargoUpgrades[value].value.ToString());
            this.changeText(this.top.Find("Cargo"), this.cargoUpgrades, this.saveMan.current.cargoLv, false);
        }
    }

    public int WepLv
    {
        get
        {
            return this.saveMan.current.wepLv;
        }
        set
        {
            this.saveMan.current.wepLv = value;
            // Passing true makes the panel show each weapon value divided by its fire rate rather
            // than the raw value.
            this.changeText(this.top.Find("Weapon"), this.wepUpgrades, this.saveMan.current.wepLv, true);
        }
    }

    /// <summary>
    /// Writes each item price with a " C" suffix, then selects screen 0, which hides every other
    /// screen and sets the button label.
    /// </summary>
    private void Start()
    {
        itemScreen.transform.FindChild("Repair/BtnBuy/Cost").gameObject.GetComponent<Text>().text = itemRepairCost.ToString() + " C";
        itemScreen.transform.FindChild("Recharge/BtnBuy/Cost").gameObject.GetComponent<Text>().text = itemRechargeCost.ToString() + " C";
        itemScreen.transform.FindChild("Tele/BtnBuy/Cost").gameObject.GetComponent<Text>().text = itemTeleCost.ToString() + " C";
        this.CurrentScreen = 0;
    }

    public void BuyRepair()
    {
        if (this.saveMan.AttemptPay(this.itemRepairCost))
        {
            this.ItemRepair++;
        }
    }

    public void BuyRecharge()
    {
        if (this.saveMan.AttemptPay(this.itemRechargeCost))
        {
            this.ItemRecharge++;
        }
    }

    public void BuyTele()
    {
        if (this.saveMan.AttemptPay(this.itemTeleCost))
        {
            this.ItemTele++;
        }
    }

    public void UpgradeHull()
    {
        // The bound check runs first, so the next level's index exists before its cost is read.
        // Because of &&, no payment is attempted at the maximum level. For example, with 4 entries
        // at level 3, the check 3 > 3 fails and nothing is charged.
        if (this.hullUpgrades.Count - 1 > this.HullLv && this.saveMan.AttemptPay(this.hullUpgrades[this.HullLv + 1].cost))
        {
            this.HullLv++;
            this.GetComponent<LvMan>().RefreshGame();
        }
    }

    public void UpgradeEnergy()
    {
        // Follows the same bound-then-pay order as UpgradeHull; the two PlMan calls run only after
        // EnergyLv has already been raised.
        if (this.energyUpgrades.Count - 1 > this.EnergyLv && this.saveMan.AttemptPay(this.energyUpgrades[this.EnergyLv + 1].cost))
        {
            this.EnergyLv++;
            this.plMan.Recharge(true);
            this.plMan.NewThrusters(true);
        }
    }

    public void UpgradeCargo()
    {
        if (this.cargoUpgrades.Count - 1 > this.CargoLv && this.saveMan.AttemptPay(this.cargoUpgrades[this.CargoLv + 1].cost))
        {
            this.CargoLv++;
            // The new, already raised level is passed on to PlMan.
            this.plMan.RefreshLootMagSize(this.CargoLv);
        }
    }

    public void UpgradeWep()
    {
        if (this.wepUpgrades.Count - 1 > this.WepLv && this.saveMan.AttemptPay(this.wepUpgrades[this.WepLv + 1].cost))
        {
            this.WepLv++;
        }
    }

    private int CurrentScreen
    {
        get
        {
            return this.currentScreen;
        }
        // Any value past the last index wraps to 0, which is how SwitchScreen's ++ cycles through
        // the screens; negative values are not wrapped. The label shows the title of the screen
        // the next switch will open. For example, with 3 screens and current index 2, the label
        // becomes screenList[0]'s title in upper case.
        set
        {
            this.currentScreen = (value > this.screenList.Count - 1 ? 0 : value);
            foreach (ShopMan.Screen current in this.screenList)
            {
                current.screenObject.SetActive(false);
            }
            this.screenList[this.currentScreen].screenObject.SetActive(true);
            this.buttonText.text = ((this.currentScreen >= this.screenList.Count - 1) ? this.screenList[0].screenTitle.ToUpper() : this.screenList[this.currentScreen + 1].screenTitle.ToUpper());
        }
    }

    public void SwitchScreen()
    {
        this.CurrentScreen++;
    }

    /// <summary>
    /// Each value is assigned back to itself only for the setters' side effects. Setting CargoLv
    /// also recomputes cargoValue, and the item setters show or hide their counters.
    /// </summary>
    public void LoadGame()
    {
        this.HullLv = this.saveMan.current.hullLv;
        this.EnergyLv = this.saveMan.current.energyLv;
        this.CargoLv = this.saveMan.current.cargoLv;
        this.WepLv = this.saveMan.current.wepLv;
        this.ItemRepair = this.saveMan.current.itemRepair;
        this.ItemRecharge = this.saveMan.current.itemRecharge;
        this.ItemTele = this.saveMan.current.itemTele;
    }

    private void changeText(Transform typeTrans, List<ShopMan.Upgrade> type, int level)
    {
        changeText(typeTrans, type, level, false);
    }

    /// <summary>
    /// Fills the current and next name and value labels, plus the next level's cost. At the last
    /// level, the next labels show MAX and the cost shows N/A. For weapons, a shown value is the
    /// upgrade value divided by the fireRate of WeaponMan.weapons at the same index, so the two
    /// lists must line up. For example, a value of 10 with a fireRate of 0.5 shows 20.
    /// </summary>
    private void changeText(Transform typeTrans, List<ShopMan.Upgrade> type, int level, bool wep)
    {
        typeTrans.Find("CurrentName").GetComponent<Text>().text = type[level].name;
        typeTrans.Find("CurrentValue").GetComponent<Text>().text = (wep ? (type[level].value / this.wepMan.weapons[level].fireRate).ToString() : type[level].value.ToString());
        if (type.Count - 1 > level)
        {
            typeTrans.Find("NextName").GetComponent<Text>().text = type[level + 1].name;
            typeTrans.Find("NextValue").GetComponent<Text>().text = (wep ? (type[level + 1].value / this.wepMan.weapons[level + 1].fireRate).ToString() : type[level + 1].value.ToString());
            typeTrans.Find("BtnBuy/Cost").GetComponent<Text>().text = type[level + 1].cost.ToString();
        }
        else
        {
            typeTrans.Find("NextName").GetComponent<Text>().text = "MAX";
            typeTrans.Find("NextValue").GetComponent<Text>().text = "MAX";
            typeTrans.Find("BtnBuy/Cost").GetComponent<Text>().text = "N/A";
        }
    }

    public int ItemRepair
    {
        get
        {
            return this.saveMan.current.itemRepair;
        }
        set
        {
            this.saveMan.current.itemRepair = value;
            // The counter's parent UI object is hidden at a count of 0 or below and shown above 0.
            this.itemRepairText.transform.parent.gameObject.SetActive(this.saveMan.current.itemRepair > 0);
            this.itemRepairText.text = "x" + this.saveMan.current.itemRepair;
        }
    }

    public void UseRepair()
    {
        // Needs at least one item and HullPercent under 95; otherwise nothing is consumed.
        if ((this.ItemRepair > 0) && (plMan.HullPercent < 95))
        {
            this.ItemRepair--;
            this.plMan.Repair(true);
        }
    }

    public int ItemRecharge
    {
        get
        {
            return this.saveMan.current.itemRecharge;
        }
        set
        {
            this.saveMan.current.itemRecharge = value;
            this.itemRechargeText.transform.parent.gameObject.SetActive(this.saveMan.current.itemRecharge > 0);
            this.itemRechargeText.text = "x" + this.saveMan.current.itemRecharge;
        }
    }

    public void UseRecharge()
    {
        // Needs at least one item and EnergyPercent under 95; otherwise nothing is consumed.
        if ((this.ItemRecharge > 0) && (plMan.EnergyPercent < 95))
        {
            this.ItemRecharge--;
            this.plMan.Recharge(true);
        }
    }

    public int ItemTele
    {
        get
        {
            return this.saveMan.current.itemTele;
        }
        set
        {
            this.saveMan.current.itemTele = value;
            this.itemTeleText.transform.parent.gameObject.SetActive(this.saveMan.current.itemTele > 0);
            this.itemTeleText.text = "x" + this.saveMan.current.itemTele;
        }
    }

    public void UseTele()
    {
        // canTele is cleared before teleporting, so a second press cannot spend another item.
        // baseMan also sets canTele to false while the player is inside a base.
        if ((this.ItemTele > 0) && (plMan.canTele))
        {
            plMan.canTele = false;
            this.ItemTele--;
            this.plMan.TeleHome();
        }
    }

    [System.Serializable]
    public struct Screen
    {
        public string screenTitle;
        public GameObject screenObject;
    }

    /// <summary>
    /// name and value feed the labels. cost is charged when moving up to this level, so the Upgrade
    /// methods never charge the cost of entry 0.
    /// </summary>
    [System.Serializable]
    public struct Upgrade
    {
        public string name;
        public float value;
        public int cost;
    }

}
