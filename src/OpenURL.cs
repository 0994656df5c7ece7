/*
 * Opens the serialized url with Application.OpenURL when LaunchLink is called.
 */
using UnityEngine;

public class OpenURL : MonoBehaviour {

    [SerializeField]
    private string url = string.Empty;

    public void LaunchLink()
    {
        Application.OpenURL( url );
    }
}
