/*
 * Extends axis input with events raised when the interaction, dodge and attack actions are
 * performed.
 */
using System;

namespace Delirium.Input
{
    public interface IInputSystem : IAxisInputSystem
    {
        event Action InteractionPerformed;
        event Action DodgePerformed;
        event Action AttackPerformed;
    }
}
