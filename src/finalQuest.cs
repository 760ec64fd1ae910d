/*
 * Quest step that, besides the base message, shows the end-game holder.
 */
using UnityEngine;

public class finalQuest : QuestParent
{
  protected override void OnEnable()
  {
    base.OnEnable();
    questMan.EndGameHolder.SetActive(true);
  }
}
