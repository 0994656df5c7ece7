/*
 * Receiver of a character model's animation events in prefabs loaded from asset bundles;
 * StrippingHelper refers to it so the build keeps the class.
 */
using UnityEngine;

public class CharacterAnimationEvents : MonoBehaviour
{
    // The spin-ball and rigged-body models; SMBCharacterHelper asks for one or the other.
    [SerializeField] private GameObject m_ballModel;
    [SerializeField] private GameObject m_skeletonModel;

    public void ForceSwitchToBall()
    {
        SetBall(true);
    }

    public void ForceSwitchToSkeleton()
    {
        SetBall(false);
    }

    private void SetBall(bool ball)
    {
        if (m_ballModel != null)
        {
            m_ballModel.SetActive(ball);
        }

        if (m_skeletonModel != null)
        {
            m_skeletonModel.SetActive(!ball);
        }
    }
}
