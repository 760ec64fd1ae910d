/*
 * Spawns a bullet for the weapon at a given index at a fire point, parented under the fxHolder
 * child, and plays a random sound from that weapon's fire sounds. It also tracks the bullets it
 * spawns so DestroyBullets can remove them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WeaponMan : MonoBehaviour
{
    private PlaySound ps;
    /// <summary>
    /// Indexed by weapon level; ShopMan divides wepUpgrades values by the fireRate at the same
    /// index.
    /// </summary>
    public List<WeaponMan.Weapon> weapons;

    [Serializable]
    public class Weapon
    {
        public string name;
        public List<AudioClip> fireSounds;
        public float fireRate;
        public GameObject bullet;
    }

    private List<GameObject> bullets = new List<GameObject>();
    private Transform holder;

    private void Start()
    {
        this.ps = base.gameObject.GetComponent<PlaySound>();
        this.holder = base.transform.Find("fxHolder").transform;
    }

    public void Fire(int index, Transform point)
    {
        GameObject bullet = UnityEngine.Object.Instantiate(this.weapons[index].bullet, point.position, point.rotation, holder);
        this.ps.NewRandom(this.weapons[index].fireSounds);
        // Destroyed bullets compare equal to null in Unity, so they are pruned first. The number
        // in the name is therefore the live count, for example <name>0003 when this is the third
        // live bullet.
        this.bullets.RemoveAll((GameObject item) => item == null);
        this.bullets.Add(bullet);
        bullet.name = this.weapons[index].name + this.bullets.Count.ToString("0000");
    }

    public void DestroyBullets()
    {
        foreach (GameObject bullet in this.bullets)
        {
            UnityEngine.Object.Destroy(bullet);
        }
    }
}
