/*
 * Base for quest steps. On enable it hides the GPS and posts the step's message and audio to
 * LogMan; Finish advances the quest chain and cancels this step's invokes and coroutines.
 */
using UnityEngine;

public class QuestParent : MonoBehaviour
{
  [TextArea(3, 10)]
  public string mes;
  public AudioClip aud;

  private LogMan logMan { get { return GetComponentInParent<LogMan>(); } }
  protected QuestMan questMan { get { return GetComponentInParent<QuestMan>(); } }

  protected virtual void OnEnable() {
    questMan.gps.gameObject.SetActive(false);
    logMan.NewLog(mes, aud);
  }

  protected virtual void Finish(){
    questMan.NextQuest();
    CancelInvoke();
    StopAllCoroutines();
  }

  protected virtual void OnDisable(){
    CancelInvoke();
    StopAllCoroutines();
  }
}
