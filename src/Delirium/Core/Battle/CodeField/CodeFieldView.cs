/*
 * Empty MonoBehaviour that marks the code field object in the scene.
 */
using UnityEngine;

namespace Delirium.Core.Battle.CodeField
{
    public class CodeFieldView : MonoBehaviour
    {
    }
}
