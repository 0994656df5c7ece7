/*
 * Singleton component that holds a serialized, inspector-assigned array of base fonts, treated as
 * always available.
 */
using UnityEngine;

namespace Lorsalio.Localisation {
/// HLLanguageFontManager
/// -----------------------------
/// This class is used to keep track of fonts. You can specify a list of base fonts which are always
/// available.
public class HLLanguageFontManager : MonoSingleton<HLLanguageFontManager>
{
    [SerializeField]
    Font[] m_baseFonts;
}
}
