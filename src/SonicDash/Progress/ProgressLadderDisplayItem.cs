/*
 * One level shown on the progress ladder, and the states a ladder element is drawn in. The level's
 * panel runs upwards from the XP that starts the level to the XP that finishes it; friends' markers
 * go in its friends container.
 */
using SonicDash.Progress;
using UnityEngine;

public class ProgressLadderDisplayItem : MonoBehaviour
{
    public enum ElementState
    {
        Locked,
        Current,
        Unlocked,
    }

    public RectTransform m_rectTranform;

    [SerializeField]
    private int m_level;

    [SerializeField]
    private GameObject m_friendsContainer;

    public GameObject GetFriendsContainer()
    {
        return m_friendsContainer;
    }

    /// <summary>
    /// The point on the panel, from its bottom, that the XP reaches within this level.
    /// </summary>
    public Vector3 GetPositionOnDisplayItemForXP(int xp)
    {
        int levelStart = m_level > 0 ? ProgressLadderManager.Instance.GetXpForLevel(m_level - 1) : 0;
        int levelEnd = ProgressLadderManager.Instance.GetXpForLevel(m_level);
        float progress = levelEnd > levelStart ? Mathf.Clamp01((float)(xp - levelStart) / (levelEnd - levelStart)) : 1.0f;
        return new Vector3(0.0f, progress * m_rectTranform.rect.height, 0.0f);
    }
}
