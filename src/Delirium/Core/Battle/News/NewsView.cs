/*
 * Subscribes to each card's click event while enabled, and logs the name and needed flag of each
 * card that is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Delirium.Core.Battle.News
{
    public class NewsView : MonoBehaviour
    {
        [SerializeField] private List<CardView> _cards;
        
        /// <summary>
        /// Each call adds another subscription, so Enable and Disable must alternate or a single
        /// click is logged more than once.
        /// </summary>
        public void Enable()
        {
            foreach (CardView card in _cards)
            {
                card.OnClicked += HandleCardClicked;
            }
        }

        public void Disable()
        {
            foreach (CardView card in _cards)
            {
                card.OnClicked -= HandleCardClicked;
            }
        }
        
        private void HandleCardClicked(CardView card, bool isNeeded)
        {
            Debug.Log($"Card {card.name}: needed = {isNeeded}");
        }
    }
}
