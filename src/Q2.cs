/// <summary>
/// Quest step that completes once the parent SaveMan's credits reach creditGoal, checked once per
/// second.
/// </summary>
public class Q2 : QuestParent
{
  public int creditGoal;
  private SaveMan svMan;

  protected override void OnEnable()
  {
    base.OnEnable();
    svMan = gameObject.GetComponentInParent<SaveMan>();
    InvokeRepeating("InvokedUpdate", 0, 1);
  }

  private void InvokedUpdate()
  {
    if(svMan.Credits >= creditGoal)
      Finish();
  }
}
