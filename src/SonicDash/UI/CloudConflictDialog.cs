/*
 * The cloud conflict dialog, shown while this device's save and the server's newer one differ:
 * keeping this device's save sends it over the server's; keeping the cloud's takes the server's
 * save in place of this device's.
 */
namespace SonicDash.UI
{
    public class CloudConflictDialog : DialogPage
    {
        public void KeepDevice()
        {
            MonoSingleton<PlayerStateManager>.Instance.ResolveConflictAcceptLocalVersion();
            Close();
        }

        public void KeepCloud()
        {
            MonoSingleton<PlayerStateManager>.Instance.ResolveConflictAcceptServerVersion();
            Close();
        }
    }
}
