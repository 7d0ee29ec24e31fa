/*
 * Keeps a cheat window switched off at startup: on Awake it disables its UI document, if one is
 * assigned, and then disables the component itself.
 */
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UIElements;

namespace Delirium.Cheats
{
    public class RuntimeCheatWindow : MonoBehaviour
    {
        [SerializeField]
        private UIDocument _uiDocument;

        private void Awake()
        {
            // Unity's object truth test also treats an unassigned or destroyed document as
            // missing.
            if (_uiDocument)
            {
                _uiDocument.enabled = false;
            }

            enabled = false;
        }
    }
}
