/*
 * The in-run distance label: shows the distance text the gameplay HUD gives it ("850m", "12km").
 */
using UnityEngine;
using UnityEngine.UI;

namespace SonicDash.UI.Content
{
    [RequireComponent(typeof(Text))]
    public class DistanceRunLabel : MonoBehaviour
    {
        private Text m_text;

        public string Distance
        {
            get { return Label.text; }
            set { Label.text = value; }
        }

        private Text Label
        {
            get
            {
                if (m_text == null)
                {
                    m_text = GetComponent<Text>();
                }
                return m_text;
            }
        }
    }
}
