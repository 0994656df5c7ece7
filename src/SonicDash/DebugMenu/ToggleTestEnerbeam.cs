#if DEVELOPMENT_BUILD || UNITY_EDITOR
using UnityEngine;

using SonicDash;
using SonicDash.UI;

namespace SonicDash.DebugMenu {

public class ToggleTestEnerbeam : MonoBehaviour {

  [SerializeField]
  PropertyReference m_buttonText;

  [SerializeField]
  public bool m_debugInvincible = false;

  public void Toggle() {
    if (PowerUpManager.Instance) {
      UpdateButtonText();
    }
  }

  void UpdateButtonText() {
    if (m_buttonText != null) {
    }
  }

}

} // namespace SonicDash.DebugMenu
#endif // DEVELOPMENT_BUILD || UNITY_EDITOR
