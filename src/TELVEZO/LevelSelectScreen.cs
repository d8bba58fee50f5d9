namespace TELVEZO
{
  /// <summary>
  /// A screen that presents a level select UI to users.
  /// 
  /// Requires active player status manager for reading
  /// and saving data.
  /// </summary>
  public class LevelSelectScreen : SlotSelectScreen
  {
    protected override void DisplaySlots()
    {
      // n is read once, so levels 1 to n are shown; a limit of 3 shows slots 0, 1 and 2. The
      // test i < n inside is always true.
      for (int n = SingletonInstance<PlayerStatusManager>.Instance.maxUnlockedLevel, i = 0; i < n; i++)
      {
        var nextSlot = GetNextSlot(i);
        if (nextSlot && i < n)
        {
          // Reveal the slot.
          nextSlot.gameObject.SetActive(true);
        }
      }
    }

    public override void SelectSlot(int slot)
    {
      // Levels are numbered from 1, so slot 0 loads the level named "1".
      SingletonInstance<PlayerStatusManager>.Instance.level = slot + 1;
      SingletonInstance<LevelManager>.Instance.SetlevelName(string.Format("{0}", slot + 1));

      // Play game with selected level.
      SingletonInstance<GameManager>.Instance.Play();
    }
  }
}
