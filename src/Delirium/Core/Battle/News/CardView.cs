/*
 * Clickable card that reports itself and its inspector-set needed flag through OnClicked to
 * whatever handler has subscribed.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Delirium.Core.Battle.News
{
    public class CardView : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private bool _isNeeded;

        public bool IsNeeded => _isNeeded;
        public event Action<CardView, bool> OnClicked;
        
        public void OnPointerClick(PointerEventData eventData)
        {
            OnClicked?.Invoke(this, _isNeeded);
        }
    }
}
