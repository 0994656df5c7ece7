using UnityEngine;

namespace SonicDash {

public class GameObjectDestroyer : MonoBehaviour {

  /// <summary>
  ///   Removes the object if the required feature isn't supported.
  /// </summary>
  [SerializeField]
  SupportedFeatures.FeatureType m_requiredFeature;

  void Awake() {
    Evaluate();
  }

  public void Evaluate() {
    //  Destroy the object if this device doesn't support the required feature
    if (!SupportedFeatures.IsFeatureSupported(m_requiredFeature)) {
      Destroy(gameObject);
    }
  }

}

} // namespace SonicDash
