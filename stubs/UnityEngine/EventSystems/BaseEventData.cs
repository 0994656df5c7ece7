// Engine stand-in: BaseEventData, a plain state holder or declaration the game's scripts use.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }
}
