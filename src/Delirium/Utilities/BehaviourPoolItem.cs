/*
 * Base for pooled items, with empty Initialize and Dispose hooks that BehaviourPool calls on each
 * item.
 */
using Delirium.Core;
using UnityEngine;

namespace Delirium.Utilities
{
    public class BehaviourPoolItem : MonoBehaviour
    {
        public virtual void Initialize(GameManager manager)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
