#if DEVELOPMENT_BUILD || UNITY_EDITOR
using UnityEngine;
using UnityEngine.UI;

using SonicDash.FTUE;

namespace SonicDash.DebugMenu {

[RequireComponent(typeof(Button))]
public class ToggleTutorialButtonHandler : MonoBehaviour {

  [DefaultPropertyValue("Reset Tutorials")]
  public string ButtonText { get; set; }

  public void Toggle() {
    UpdateButtonText();
  }

  protected virtual void Awake() {
    GetComponent<Button>().onClick.AddListener(Toggle);
    UpdateButtonText();
  }

  void UpdateButtonText() {
    ButtonText = FTUEManager.Instance &&
      FTUEManager.Instance.GameplayTutorialInProgress ?
          "Complete Tutorials" : "Reset Tutorials";
  }

}

} // namespace SonicDash.DebugMenu
#endif // DEVELOPMENT_BUILD || UNITY_EDITOR
