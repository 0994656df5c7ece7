/*
 * Reports the characters in slots 0, 1 and 2 and the current zone ID, reading the PlayerState and
 * TrackResourcesManager singletons afresh on every get, while the setters discard what they are
 * given. TriggerLoading and TriggerStartRunning forward to GameFlow's OnGameSwipeComplete and
 * OnGameSwipeRemoved.
 */
using UnityEngine;

using SonicDash.Achievements;
using SonicDash.Facebook;

public class GameSwipe : MonoBehaviour
{
    public int Slot0Character
    {
        get 
        {
            // The slot value is cast to int, so callers see the numeric value of whatever
            // GetCharacterSlot returns.
            return (int)SonicDash.PlayerState.Instance.GetCharacterSlot(0); 
        }
        set 
        {
            // inacessable
        }
    }

    public int Slot1Character
    {
        get 
        {
            return (int)SonicDash.PlayerState.Instance.GetCharacterSlot(1); 
        }
        set 
        {
            // inacessable
        }

    }

    public int Slot2Character
    {
        get 
        {
            return (int)SonicDash.PlayerState.Instance.GetCharacterSlot(2); 
        }
        set 
        {
            // inacessable
        }

    }

    public string ZoneID 
    {
        get
        {
            return SonicDash.Track.TrackResourcesManager.Instance.CurrentZoneID;
        }
        set
        {
             // inacessable
        }
    }

    public void TriggerLoading()
    {
        MonoSingleton<GameFlow>.Instance.OnGameSwipeComplete();
    }

    public void TriggerStartRunning()
    {
        MonoSingleton<GameFlow>.Instance.OnGameSwipeRemoved();
    }
}
