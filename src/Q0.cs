/*
 * Quest step that points the on-screen GPS at a chosen core and completes when the player touches
 * this object's trigger, recording that core as the last one reached.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class Q0 : QuestParent
{
  public AudioClip hitSound;
  public int targetCorNum;
  public string achiCode;
  public int stageTrack;
  public bool skipAd;

  protected override void OnEnable()
  {
    base.OnEnable();
    // Shows the GPS again after base.OnEnable hid it; the marker colour comes from the baseMan
    // under core targetCorNum.
    questMan.gps.gameObject.SetActive(true);
    questMan.gps.target = gameObject.transform.position;
    questMan.gps.targetColour = GetComponentInParent<LvMan>().coreList(targetCorNum).GetComponentInChildren<baseMan>().coreColour;
  }

  private void OnTriggerEnter2D(Collider2D coll)
  {
    if (coll.tag != "Player")
    {
      return;
    }
    GetComponentInParent<ShowUnityAds>().ShowAd(skipAd);
    FindObjectOfType<MusicPlayer>().CurrentTrack++;
    if (hitSound)
    {
      GameObject.Find("LvMan").GetComponent<PlaySound>().NewSound(hitSound);
    }
    // Set before Finish, because Finish advances the quest index and that setter saves the game,
    // storing this value.
    GetComponentInParent<SaveMan>().current.lastCore = targetCorNum;
    Social.ReportProgress(achiCode, 100.0f, (bool success) => { });
    Finish();
  }
}
