using UnityEngine;

namespace Template
{
  /// <summary>
  /// Base of the game manager; names the groups of the consent panel.
  /// </summary>
  public class BaseTemplateGameManager : MonoBehaviour
  {
    public enum GdprMode
    {
      Consent,
      Settings,
      Information,
      Access
    }
  }
}
