/*
 * MonoBehaviour with no members, placed in the spot-the-difference namespace.
 */
using UnityEngine;

namespace Delirium.Core.Battle.SpotTheDifference
{
    public class SpotTheDifferenceView : MonoBehaviour
    {
    }
}
