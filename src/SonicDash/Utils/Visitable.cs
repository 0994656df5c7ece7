/*
 * A single-method interface whose implementers receive a Visitor through Accept.
 */
using UnityEngine;

namespace SonicDash.Utils
{
    public interface Visitable
    {
        void Accept(Visitor vistior);
    }
}
