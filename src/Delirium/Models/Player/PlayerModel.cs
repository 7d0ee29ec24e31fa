/*
 * Player model bound to the entity dataset with id player; the lookup goes through the Datasets
 * indexer, so a missing entry throws ArgumentException while Game is being constructed.
 */
namespace Delirium.Models.Player
{
    using Data.Player;
    using Entities;
    
    public class PlayerModel
    {
        private readonly PlayerData _playerData;
        private readonly Game _game;
        
        public const string UnitId = "player";
        
        public readonly EntityModel EntityModel;

        public PlayerModel(PlayerData playerData, Game game)
        {
            _game = game;
            _playerData = playerData;
            EntityModel = new EntityModel(game.References.Entities[UnitId]);
        }
    }
}
