using UnityEngine;
using System.Collections.Generic;
using SonicDash;
using SonicDash.FTUE;

/// <summary>
/// In game feature.
/// </summary>
[System.Serializable]
public class UnlockableFeature
{
	/// <summary>
	/// The level to unlock at.
	/// </summary>
	public int m_unlockLevel;
	/// <summary>
	/// The name of this feature.
	/// </summary>
	public string m_name = string.Empty;
	/// <summary>
	/// The image on the key for this feature.
	/// </summary>
	public Sprite m_image;
	/// <summary>
	/// The color of the key image.
	/// </summary>
	public Color m_keyImageSilhouetteTint = Color.black;
	/// <summary>
	/// The unlock phase to trigger.
	/// </summary>
	public FTUEManager.Phase m_FTUEPhaseToTrigger;
	/// <summary>
	/// The localisation identifier.
	/// </summary>
	public Lorsalio.Localisation.LanguageStringIdentifier m_localisationId;

	/// <summary>
	/// The target page used when performing a "Show Me".
	/// </summary>
	public SonicDash.UI.MenuPageIdentifier m_showMeTargetPage;
}

/// <summary>
/// Manages the unlocking of game features based on which level the player is at.
/// </summary>
public class FeatureUnlockManager : MonoSingleton<FeatureUnlockManager> 
{
	[SerializeField]
    private List<UnlockableFeature> m_FeatureList;

	/// <summary>
	/// Triggers the unlock for level.
	/// </summary>
	/// <returns><c>true</c>, if unlock for level was triggered, <c>false</c> otherwise.</returns>
	/// <param name="writer">Active state writer.</param>
	/// <param name="level">Level.</param>
	public bool TriggerUnlockForLevel(PlayerStateWriter writer, int level)
    {
        for (int i = 0; i < m_FeatureList.Count; i++)
        {
            if (m_FeatureList[i].m_unlockLevel == level)
				return FTUEManager.Instance.ActivatePhase (writer, m_FeatureList [i].m_FTUEPhaseToTrigger);
        }

		return false;
    }

	/// <summary>
	/// Gets the feature unlock for level.
	/// </summary>
	/// <returns><c>true</c>, if feature unlock for level was gotten, <c>false</c> otherwise.</returns>
	/// <param name="level">Level.</param>
	/// <param name="featureData">Feature data.</param>
    public bool GetFeatureUnlockForLevel(int level, out UnlockableFeature featureData)
    {
        for (int i = 0; i < m_FeatureList.Count; i++)
        {
            if (m_FeatureList[i].m_unlockLevel == level)
            {
                featureData = m_FeatureList[i];
                return true;
            }
        }
        featureData = null;
        return false;
    }

	/// <summary>
	/// Checks the feature unlock status.
	/// </summary>
	/// <returns><c>true</c>, if feature unlock status was checked, <c>false</c> otherwise.</returns>
	/// <param name="level">Level.</param>
    public bool CheckFeatureUnlockStatus(int level)
    {
        UnlockableFeature feature = null;
        GetFeatureUnlockForLevel(level, out feature);

        // If a feature is found and it has been FTUE completed, return true, otherwise false
        if (feature != null)
        {
            return CheckFeatureUnlockStatus(feature);
        }
        return false;
    }

	/// <summary>
	/// Checks the feature unlock status.
	/// </summary>
	/// <returns><c>true</c>, if feature unlock status was checked, <c>false</c> otherwise.</returns>
	/// <param name="featureData">Feature data.</param>
	public bool CheckFeatureUnlockStatus(UnlockableFeature featureData)
	{
		if (FTUEManager.Instance.IsPhaseActive (featureData.m_FTUEPhaseToTrigger) ||  FTUEManager.Instance.IsPhaseComplete(featureData.m_FTUEPhaseToTrigger))
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	/// <summary>
	/// Checks the feature unlock status.
	/// </summary>
	/// <returns><c>true</c>, if feature unlock status was checked, <c>false</c> otherwise.</returns>
	/// <param name="level">Level.</param>
	/// <param name="ID">I.</param>
	public bool CheckFeatureUnlockStatus(int level, Lorsalio.Localisation.LanguageStringIdentifier ID)
	{
        return level >= FeatureUnlockedLevel(ID);
	}

	/// <summary>
	/// Gets the feature unlocked level.
	/// </summary>
	/// <returns>The feature unlocked level.</returns>
	/// <param name="ID">I.</param>
    public int FeatureUnlockedLevel(Lorsalio.Localisation.LanguageStringIdentifier ID)
    {
        UnlockableFeature feature = m_FeatureList.Find(c => c.m_localisationId == ID);
        if (feature == null)
            return int.MaxValue;

        return feature.m_unlockLevel;
    }

	/// <summary>
	/// Gets the feature unlock level by name.
	/// </summary>
	/// <returns>The feature unlock level by name.</returns>
	/// <param name="name">Name.</param>
	public int GetFeatureUnlockLevelByName(string name)
    {
		for(int i = 0; i < m_FeatureList.Count; i++)
        {
			if (m_FeatureList[i].m_name == name)
            {
				return m_FeatureList[i].m_unlockLevel;
            }
        }

		return -1;
    }
}
