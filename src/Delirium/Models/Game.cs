/*
 * Root model built from save data and loaded references; the constructor creates the player at
 * once, so the references must already contain the player's entity entry.
 */
using Delirium.Data;
using Delirium.Models.Datasets;
using Delirium.Models.Player;

namespace Delirium.Models
{
    public class Game
    {
        private readonly GameData _data;

        public readonly References References;
        
        public readonly PlayerModel Player;

        public Game(GameData data, References references)
        {
            _data = data;
            References = references;
            // References is assigned first because PlayerModel reads game.References during its
            // construction.
            Player = CreatePlayer();
        }

        public void Initialize()
        {
            
        }

        public void Dispose()
        {

        }

        private PlayerModel CreatePlayer()
        {
            // Missing player data is created on the save object itself.
            _data.Player ??= new();
            return new PlayerModel(_data.Player, this);
        }
    }
}
