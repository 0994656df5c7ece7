/*
 * Cycles a debug frame-rate cap through default, 60, 30 and 20 fps on each click, applies it to
 * the FrameTime singleton and shows it on the button label. The private enum value is the only
 * state; Toggle advances it, wraps it, then refreshes the label and the frame rate in that order.
 * Awake only sets the label, so the frame rate is left alone until the first click.
 */
namespace SonicDash.DebugMenu {
    using UnityEngine;
    using UnityEngine.UI;


    [RequireComponent(typeof(Button))]
    public class ToggleFPSDebug : MonoBehaviour {
        /// <summary>
        /// Toggle steps through these values by incrementing, so their order is the cycle order,
        /// and Noof sits one past the last real setting to mark where to wrap.
        /// </summary>
        private enum FPSDebugType {
            Default,
            Lock_To_60,
            Lock_To_30,
            Lock_To_20,

            Noof
        }

        /// <summary>
        /// Starts at Default, the enum's zero value, so a fresh button reads FPS: Default.
        /// </summary>
        private FPSDebugType m_fpsDebugType;

        [DefaultPropertyValue("FPS: Default")]
        public string ButtonText { get; set; }

        public void Toggle() {
            // Example: from Lock_To_20 the increment gives Noof, which the check below turns back
            // into Default.
            ++m_fpsDebugType;

            if (m_fpsDebugType == FPSDebugType.Noof)
                m_fpsDebugType = FPSDebugType.Default;

            UpdateButtonText();
            UpdateFPS();
        }

        protected virtual void Awake() {
            GetComponent<Button>().onClick.AddListener(Toggle);
            UpdateButtonText();
        }

        public void UpdateButtonText() {
            switch (m_fpsDebugType) {
                case FPSDebugType.Lock_To_60:
                    ButtonText = ("FPS: 60fps");
                    break;

                case FPSDebugType.Lock_To_30:
                    ButtonText = ("FPS: 30fps");
                    break;

                case FPSDebugType.Lock_To_20:
                    ButtonText = ("FPS: 20fps");
                    break;

                // Default and any other value, Noof included, show the default label.
                default:
                    ButtonText = ("FPS: Default");
                    break;
            }
        }

        public void UpdateFPS() {
            switch (m_fpsDebugType) {
                case FPSDebugType.Lock_To_60:
                    MonoSingleton<FrameTime>.Instance.DebugOverrideTargetFrameRates(60);
                    break;

                case FPSDebugType.Lock_To_30:
                    MonoSingleton<FrameTime>.Instance.DebugOverrideTargetFrameRates(30);
                    break;

                case FPSDebugType.Lock_To_20:
                    MonoSingleton<FrameTime>.Instance.DebugOverrideTargetFrameRates(20);
                    break;

                // Going back to Default clears the override by resetting the target rates instead
                // of setting a number.
                default:
                    MonoSingleton<FrameTime>.Instance.ResetTargetFrameRates();
                    break;
            }
        }
    }
}
