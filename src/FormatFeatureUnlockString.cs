/*
 * Each time this component is enabled, it fills a Text with a localized format string that
 * contains the named feature's unlock level.
 */
using UnityEngine;
using UnityEngine.UI;
using Lorsalio.Localisation;

public class FormatFeatureUnlockString : MonoBehaviour {

	[SerializeField]
	private Text m_targetString;
	[SerializeField]
	private LanguageStringIdentifier m_sourceStringID;
	[SerializeField]
	private string m_featureName;


	void OnEnable()
    {
		string sourceString = HLLanguage.Strings.GetString( m_sourceStringID );
		int unlockLevel = MonoSingleton<FeatureUnlockManager>.Instance.GetFeatureUnlockLevelByName( m_featureName );
        // A stored level of 4 is shown as 5.
        m_targetString.text = string.Format( sourceString, unlockLevel + 1 );
	}
}
