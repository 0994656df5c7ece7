/*
 * A marker attribute for inspector fields; it carries no data or behaviour.
 */
using UnityEngine;

namespace SonicDash.Utils
{
    public class  ReadOnlyAttribute : PropertyAttribute
    {

    }
}
