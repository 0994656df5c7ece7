/*
 * A marker on the progress ladder for the player or a friend: their picture and name, placed at
 * the height their XP reaches. The marker's label and picture are bound to UserLabel and UserImage.
 */
using UnityEngine;

namespace SonicDash.UI.Content
{
    public class ProgressLadderFriendItem : MonoBehaviour
    {
        public int XP { get; set; }

        public Texture2D UserImage { get; set; }

        [DefaultPropertyValue("Name")]
        public string UserLabel { get; private set; }

        public void ChangeParent(GameObject parent)
        {
            transform.SetParent(parent.transform, false);
        }

        public void SetPositionRelativeToParent(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetUserLabel(string label)
        {
            UserLabel = label;
        }
    }
}
