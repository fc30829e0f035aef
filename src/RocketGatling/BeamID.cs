/*
 * Declares an empty Unity component with no fields or methods.
 */
using UnityEngine;

namespace RocketGatling
{
    /// <summary>
    /// Attaching it to a GameObject is its only effect.
    /// </summary>
    class BeamID : MonoBehaviour
    {
    }
}
