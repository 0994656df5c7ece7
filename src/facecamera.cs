/*
 * Declares an empty component with no behaviour, flagged to also run in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class facecamera : MonoBehaviour
{

}
