/*
 * Receives pointer clicks on its GameObject and only writes a debug log line.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Delirium.Core.Battle.CodeField
{
    public class CodeButton : MonoBehaviour, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("CodeButton.OnPointerClick");
        }
    }
}
