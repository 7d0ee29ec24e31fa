/*
 * Tests of BehaviourPool over a RectTransform root: the pool takes the root's existing children as
 * its first items in order, clones its inactive prefab under the root when an index past its count
 * is read, lets Prepare switch items on and off, and disposes every item on Dispose. ProbePoolItem
 * counts Initialize and Dispose calls so each test can check that every item is set up once with
 * the pool's manager.
 */
using Delirium.Core;
using Delirium.Utilities;
using UnityEngine;
using Xunit;

namespace Delirium.Tests
{
    public class ProbePoolItem : BehaviourPoolItem
    {
        public GameManager Manager { get; private set; }
        public int Inits { get; private set; }
        public int Disposals { get; private set; }

        public override void Initialize(GameManager manager) { Manager = manager; Inits++; }
        public override void Dispose() => Disposals++;
    }

    public class BehaviourPoolTests
    {
        private static ProbePoolItem Item(string name, Transform parent, bool active = true)
        {
            var go = new GameObject(name, typeof(RectTransform));
            // With a null parent the object becomes a scene root, which keeps the prefab out of
            // the pool's root.
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go.AddComponent<ProbePoolItem>();
        }

        /// <summary>A pool over a root holding the given children; its prefab is inactive and outside the root.</summary>
        private static (BehaviourPool<ProbePoolItem>, Transform, GameManager) Pool(params bool[] children)
        {
            var manager = EngineStage.Manager(EngineStage.Player());
            var root = new GameObject("Root", typeof(RectTransform)).transform;
            for (var i = 0; i < children.Length; i++) Item("Child" + i, root, children[i]);
            return (new BehaviourPool<ProbePoolItem>(manager, Item("Prefab", null, false), root), root, manager);
        }

        [Fact]
        public void Pool_AdoptsChildrenInOrder_AndGrowsOnDemand()
        {
            var (pool, root, manager) = Pool(true, false);
            Assert.Equal(2, pool.Count);
            Assert.Equal(new[] { "Child0", "Child1" }, new[] { pool[0].name, pool[1].name });
            // Child1 starts inactive but is still initialized when the pool adopts it.
            Assert.True(pool[1].Inits == 1 && pool[1].Manager == manager);

            var created = pool[2];
            Assert.Equal(3, pool.Count);
            Assert.Same(root, created.transform.parent);
            Assert.Equal("Prefab(Clone)", created.name);
            Assert.True(created.Inits == 1 && created.Manager == manager);
            Assert.Same(created, pool[2]);
            // Reading index 5 when the count is 3 fills slots 3, 4 and 5, so the count becomes 6
            // and slot 3 holds a different item.
            var far = pool[5];
            Assert.Equal(6, pool.Count);
            Assert.Same(far, pool[5]);
            Assert.NotSame(far, pool[3]);
        }

        [Fact]
        public void Prepare_ActivatesTheFirstAndHidesTheRest_GetActiveCountCountsActiveSelf()
        {
            var (pool, root, _) = Pool(false);
            // One child exists, so Prepare(3) clones two more and activates all three.
            pool.Prepare(3);
            Assert.Equal(3, pool.Count);
            Assert.Equal(3, pool.GetActiveCount());
            Assert.True(pool[0].gameObject.activeSelf && pool[2].gameObject.activeSelf);

            pool.Prepare(1);
            Assert.Equal(3, pool.Count);
            Assert.Equal(1, pool.GetActiveCount());
            Assert.False(pool[1].gameObject.activeSelf || pool[2].gameObject.activeSelf);

            // GetActiveCount counts activeSelf, so switching off the root leaves it at 1.
            root.gameObject.SetActive(false);
            Assert.Equal(1, pool.GetActiveCount());
        }

        [Fact]
        public void Dispose_DisposesEveryItemAndEmptiesThePool()
        {
            var (pool, _, _) = Pool(true, false);
            var items = new[] { pool[0], pool[1], pool[2] };
            pool.Dispose();
            Assert.Equal(0, pool.Count);
            // The engine's null comparison shows the items' objects outlive Dispose.
            Assert.All(items, i => Assert.True(i.Disposals == 1 && i != null));
        }
    }
}
