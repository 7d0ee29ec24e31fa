/*
 * Base for channel views: Initialize is an empty hook, and Enable and Disable set the view's
 * GameObject active or inactive.
 */
using UnityEngine;

namespace Delirium.Core.Battle.Channels
{
    public abstract class ChannelViewBase : MonoBehaviour
    {
        public virtual void Initialize()
        {
        }

        public virtual void Enable()
        {
            gameObject.SetActive(true);
        }

        public virtual void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
