/*
 * Runs the main quest chain. mainQuests holds one GameObject per step, and only the step at the
 * saved index is active. Setting CurrentQuestNum deactivates every step, stores and saves the new
 * index, then activates that step, whose OnEnable starts its logic. Quest steps call NextQuest
 * when done. It also drives the end-game button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QuestMan : MonoBehaviour
{
  public List<GameObject> mainQuests;
  public GPSTargeted gps;
  public GameObject endBtnImg;
  public Text endBtnTxt;

  private bool canSeeEndGameBtn;

  public GameObject EndGameHolder;

  public bool CanSeeEndGameBtn {
    get {
      return canSeeEndGameBtn;
    }
    // The stored flag and the button's visibility change only while lastCore is 0, but the label
    // is always recomputed from the stored flag.
    set{
      if (GetComponentInParent<SaveMan>().current.lastCore == 0)
      {
        canSeeEndGameBtn = value;
        endBtnImg.SetActive(canSeeEndGameBtn);
      }
      if (!canSeeEndGameBtn){
        endBtnTxt.text = "[GLITCH ON BOARD]";
      }
      else{
        endBtnTxt.text = "[DEPLOY GLITCH]";
      }
    }
  }

  private SaveMan saveMan{
    get{
      return GetComponentInParent<SaveMan>();
    }
  }

  private LogMan logMan { get { return GetComponent<LogMan>(); } }

  public int CurrentQuestNum { 
    get { 
      return saveMan.current.currentQuestNum; 
    } 
    set { 
      ClearQuests();
      saveMan.current.currentQuestNum = value;
      saveMan.Save();
      mainQuests[saveMan.current.currentQuestNum].SetActive(true);
    } 
  }

  public void NextQuest(){
    // Stops at the last index: with 6 steps, a call from step 5 does not advance and only shows a
    // note.
    if (CurrentQuestNum < mainQuests.Count - 1)
    {
      CurrentQuestNum++;
      logMan.Invoke("PlayLog", 0.5f);
    }
    else
    {
      ObjectFactory.NewNote();
    }
  }

  public void ClearQuests(){
    logMan.ps.ClearAllSounds();
    foreach (GameObject quest in mainQuests)
    {
      quest.SetActive(false);
    }
  }

  public void EndGame(){
    if (GetComponentInParent<SaveMan>().current.lastCore == 0) {
      CanSeeEndGameBtn = false;
      GetComponentInParent<LvMan>().StartCoroutine("FinalDeathCorout");
    }
  }
}
