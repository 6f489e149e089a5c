using System;

namespace Template
{
  /// <summary>
  /// The game manager; names the continue screen's layouts and buttons.
  /// </summary>
  public class TemplateGameManager : BaseTemplateGameManager
  {
    public enum ContinueLayout
    {
      Single,
      Double
    }

    [Flags]
    public enum ContinueButton
    {
      None = 0,
      Advert = 1,
      Purchase = 2
    }
  }
}
