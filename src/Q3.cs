/*
 * Quest step that completes once inventory entry 11 holds at least one item, polling the parent
 * InvMan once per second.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Q3 : QuestParent
{
  private InvMan invMan;

  protected override void OnEnable()
  {
    base.OnEnable();
    invMan = GetComponentInParent<InvMan>();
    InvokeRepeating("InvokedUpdate", 0, 1);
  }

  private void InvokedUpdate()
  {
    if (invMan.loots[11].held > 0)
    {
      StopCoroutine("InvokedUpdate");
      Finish();
    }
  }
}
