/*
 * Tests the data layer: FileStorage's JSON round trip, GameData's change flag, Game supplying a
 * player, References turning named JSON sections into datasets, and the health rules of entities.
 * Inputs are inline JSON; Refs wraps a single entities section in the section dictionary that
 * References takes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using Delirium.Data;
using Delirium.Data.Player;
using Delirium.Models;
using Delirium.Models.Datasets;
using Delirium.Models.Entities;
using Delirium.Models.Entities.Stats;
using Delirium.Services;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Delirium.Tests
{
    public class DataModelTests
    {
        /// <summary>
        /// Shaped so that only PlayerName is written: Count is 0, Note is null and Level 5 equals
        /// its [DefaultValue].
        /// </summary>
        public class SaveFile
        {
            public string PlayerName;
            public int Count;
            public string Note;
            [DefaultValue(5)] public int Level;
        }

        /// <summary>
        /// Its only constructor takes an int, a shape that BuildDatasets rejects.
        /// </summary>
        public class OddDataset : IDataset
        {
            public OddDataset(int value) { }
        }

        private static References Refs(string entities) =>
            new(new Dictionary<string, JObject> { ["entities"] = JObject.Parse(entities) });

        [Fact]
        public void FileStorage_RoundTrip_WritesCamelCaseWithoutDefaults()
        {
            // A GUID names a fresh folder, and the finally block deletes it with everything
            // written.
            var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            try
            {
                var storage = new FileStorage(root, "saves");
                var folder = Path.Combine(root, "saves");
                // The constructor creates the sub-folder before any save.
                Assert.True(Directory.Exists(folder));
                storage.Save("a.json", new SaveFile { PlayerName = "Ann", Level = 5 });
                var json = File.ReadAllText(Path.Combine(folder, "a.json"));
                Assert.Contains("\"playerName\"", json);
                Assert.DoesNotContain("count", json);
                Assert.DoesNotContain("note", json);
                Assert.DoesNotContain("level", json);
                // A second storage opened on the folder itself reads the file; Level was left out
                // of the JSON yet loads as 5, so loading applies the [DefaultValue].
                Assert.True(new FileStorage(folder).TryLoad("a.json", out SaveFile loaded));
                Assert.Equal(("Ann", 5), (loaded.PlayerName, loaded.Level));
                Assert.False(storage.TryLoad("missing.json", out SaveFile missing));
                Assert.Null(missing);
                // GetFiles returns full paths, not bare names.
                Assert.Equal(new[] { Path.Combine(folder, "a.json") }, storage.GetFiles("*.json"));
            }
            finally { Directory.Delete(root, true); }
        }

        [Fact]
        public void GameData_CheckChanged_TrueFirstAndAfterEachChange()
        {
            var data = new GameData { Version = "1" };
            // The first call reports a change even though nothing was modified.
            Assert.True(data.CheckChanged());
            Assert.False(data.CheckChanged());
            data.Version = "2";
            Assert.True(data.CheckChanged());
            Assert.False(data.CheckChanged());
        }

        [Fact]
        public void Game_CreatesPlayer_FillingAMissingPlayerSection()
        {
            var data = new GameData();
            // GameData has no player yet, so Game creates one from the entities section's player
            // entry, with health 12, and stores it in data.
            var game = new Delirium.Models.Game(data, Refs("{\"player\":{\"health\":12}}"));
            Assert.NotNull(game.Player);
            Assert.NotNull(data.Player);
            Assert.Equal(12, game.Player.EntityModel.Health.CurrentHealth);
            var kept = new PlayerData();
            data = new GameData { Player = kept };
            new Delirium.Models.Game(data, Refs("{\"player\":{\"health\":1}}"));
            // An existing PlayerData is kept rather than replaced.
            Assert.Same(kept, data.Player);
        }

        [Fact]
        public void References_BuildEntitiesFromTheirSection()
        {
            var sections = new Dictionary<string, JObject> { ["entities"] = JObject.Parse("{\"imp\":{\"health\":7},\"ogre\":{\"health\":30}}") };
            var refs = new References(sections);
            Assert.Equal(2, refs.Entities.Count);
            Assert.Equal(("ogre", 30), (refs.Entities["ogre"].Name, refs.Entities["ogre"].Health));
            // References takes the sections out of the dictionary it is given, leaving it empty;
            // without an entities section it throws KeyNotFoundException.
            Assert.Empty(sections);
            Assert.Throws<KeyNotFoundException>(() => new References(new Dictionary<string, JObject>()));
        }

        [Theory]
        [InlineData(null)]
        [InlineData("")]
        [InlineData("troll")]
        public void Datasets_BadKey_ThrowsNamingTheType(string key)
        {
            var entities = Refs("{\"imp\":{\"health\":7}}").Entities;
            // Null, empty and unknown keys all give an ArgumentException whose message names the
            // dataset type.
            var e = Assert.Throws<ArgumentException>(() => entities[key]);
            Assert.Contains(typeof(EntityDataset).ToString(), e.Message);
        }

        [Fact]
        public void References_UnsupportedConstructorShape_Throws()
        {
            var build = typeof(References).GetMethod("BuildDatasets", BindingFlags.NonPublic | BindingFlags.Instance)!
                .MakeGenericMethod(typeof(OddDataset));
            var refs = Refs("{}");
            // BuildDatasets is private and generic, so it is closed over OddDataset by reflection;
            // DoNotWrapExceptions lets the ArgumentOutOfRangeException reach Assert.Throws instead
            // of a TargetInvocationException.
            Assert.Throws<ArgumentOutOfRangeException>(() => build.Invoke(refs, BindingFlags.DoNotWrapExceptions, null, new object[] { JObject.Parse("{\"x\":{}}") }, null));
        }

        [Fact]
        public void EntityHealth_AppliesAttacksLastInFirstOut_AndClamps()
        {
            var h = new EntityModel(new EntityDataset("imp", JObject.Parse("{\"health\":10}"))).Health;
            var deaths = 0;
            h.Death += () => { Assert.True(h.IsDead); deaths++; };
            h.RegisterAttack(3);
            h.RegisterAttack(5);
            // Each TakeDamageFromStack applies only the latest attack: 10 - 5 = 5, then the 1 is
            // removed and the 3 gives 5 - 3 = 2; healing 20 stops at the maximum 10, and 50 stops
            // at 0 with one Death, raised once IsDead is true.
            h.TakeDamageFromStack();
            Assert.Equal(5, h.CurrentHealth);
            h.RegisterAttack(1);
            h.RemoveLastAttack();
            h.TakeDamageFromStack();
            Assert.Equal(2, h.CurrentHealth);
            h.Heal(20);
            Assert.Equal(10, h.CurrentHealth);
            h.RegisterAttack(50);
            h.TakeDamageFromStack();
            Assert.Equal((0, 1), (h.CurrentHealth, deaths));
        }

        [Fact]
        public void EntityHealth_RejectsInvalidCalls()
        {
            // An entity dataset without a health value is rejected.
            Assert.Throws<ArgumentException>(() => new EntityModel(new EntityDataset("x", new JObject())));
            Assert.Throws<ArgumentException>(() => new EntityHealth(-1));
            var h = new EntityHealth(4);
            Assert.Throws<ArgumentException>(() => h.RegisterAttack(0));
            Assert.Throws<ArgumentException>(() => h.Heal(0));
            // With an empty stack neither taking damage nor removing an attack is allowed.
            Assert.Throws<InvalidOperationException>(() => h.TakeDamageFromStack());
            Assert.Throws<InvalidOperationException>(() => h.RemoveLastAttack());
            h.RegisterAttack(1);
            h.RegisterAttack(4);
            // On 4 health the latest attack of 4 kills; the attack of 1 is still stacked, yet a
            // dead entity refuses damage, new attacks and healing.
            h.TakeDamageFromStack();
            Assert.Throws<InvalidOperationException>(() => h.TakeDamageFromStack());
            Assert.Throws<InvalidOperationException>(() => h.RegisterAttack(1));
            Assert.Throws<InvalidOperationException>(() => h.Heal(1));
        }

        [Fact]
        public void HealthStat_ClampsDamageAndHealing()
        {
            var stat = new HealthStat(100);
            // 130 on 100 stops at 0; a zero hit is allowed; 500 healing stops at the total of 100,
            // which FullHeal also restores; negative amounts throw.
            stat.TakeDamage(130);
            Assert.Equal(0, stat.Amount);
            stat.Heal(40);
            stat.TakeDamage(0);
            Assert.Equal(40, stat.Amount);
            stat.Heal(500);
            Assert.Equal(100, stat.Amount);
            stat.TakeDamage(70);
            stat.FullHeal();
            Assert.Equal((100f, 100f), (stat.Amount, stat.Total));
            Assert.Throws<ArgumentException>(() => stat.TakeDamage(-1));
            Assert.Throws<ArgumentException>(() => stat.Heal(-1));
        }
    }
}
