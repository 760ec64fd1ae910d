/*
 * Opening quest step. It aims the GPS at core targetCorNum, waits for the player ship to appear,
 * then sets the starting state and plays the log. It completes when the player enters its trigger.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class firstQuest : QuestParent
{
  public int targetCorNum;

  protected override void OnEnable()
  {
    base.OnEnable();
    questMan.gps.target = gameObject.transform.position;
    questMan.gps.targetColour = GetComponentInParent<LvMan>().coreList(targetCorNum).GetComponentInChildren<baseMan>().coreColour;
    StartCoroutine("FirstQuest");
  }

  IEnumerator FirstQuest(){
    bool plFound = false;
    // Checks every 0.5 seconds for a PlMan under this object's grandparent. Once one is found it
    // waits another 0.5 seconds, then sets the hull to 20 percent of maximum (40 of 200), credits
    // to 100 and the score field to 0.
    while (!plFound){
      if (gameObject.transform.parent.parent.GetComponentInChildren<PlMan>())
      {
        yield return new WaitForSeconds(0.5f);
        gameObject.transform.parent.parent.GetComponentInChildren<PlMan>().Hull = gameObject.transform.parent.parent.GetComponentInChildren<PlMan>().MaxHull * 0.2f;
        gameObject.GetComponentInParent<SaveMan>().Credits = 100;
        gameObject.GetComponentInParent<SaveMan>().current.score = 0;
        GetComponentInParent<LogMan>().PlayLog();
        plFound = true;
      }
      else
      {
        yield return new WaitForSeconds(0.5f);
      }
    }
  }
  private void OnTriggerEnter2D(Collider2D coll)
  {
    if (coll.tag == "Player")
    {
      Finish();
    }
  }
}
