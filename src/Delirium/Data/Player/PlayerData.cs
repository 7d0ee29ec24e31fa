/*
 * Player part of GameData, serialized under its Player property; it declares no members.
 */
namespace Delirium.Data.Player
{
    public class PlayerData
    {
    }
}
