/*
 * Quest step that highlights its helper images in yellow and completes once the player's hull is
 * above 90 percent, checking once per second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Q1 : QuestParent
{
  private PlMan player;
  public List<Image> helpers = new List<Image>();

  protected override void OnEnable()
  {
    base.OnEnable();
    InvokeRepeating("InvokedUpdate", 0, 1);
    foreach (Image img in helpers)
    {
      img.color = Color.yellow;
    }
  }

  private void InvokedUpdate()
  {
    // The player is found lazily, since it may not exist yet when the quest starts; the tick that
    // finds it only caches it.
    if (player)
    {
      if(player.HullPercent > 90)
      {
        foreach (Image img in helpers)
        {
          img.color = Color.white;
        }
        Finish();
      }
    }
    else if (GameObject.Find("LvMan/player"))
    {
      player = GameObject.Find("LvMan/player").GetComponent<PlMan>();
    }
  }

  /// <summary>
  /// Restores the helper colours when the quest is switched off before it completes.
  /// </summary>
  protected override void OnDisable()
  {
    base.OnDisable();
    foreach (Image img in helpers)
    {
      img.color = Color.white;
    }
  }
}
