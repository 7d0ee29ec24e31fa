/*
 * Class with no members or behaviour in the spot-the-difference namespace.
 */
namespace Delirium.Core.Battle.SpotTheDifference
{
    public class SpotTheDifferenceMinigameController
    {
    }
}
