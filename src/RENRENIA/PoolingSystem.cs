/*
 * Hands out component instances of prefabs, dequeuing one from the pool named after the prefab
 * when that pool holds any, and otherwise creating a new copy with Object.Instantiate and
 * returning its T component. Pools are kept per prefab name in a SortedDictionary on one lazily
 * created shared instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RENRENIA {
    public class PoolingSystem {
        private static PoolingSystem _ins;
        public static PoolingSystem Ins => _ins == null ? _ins = new PoolingSystem() : _ins;

        private SortedDictionary<string, IPool> _pools = new SortedDictionary<string, IPool>();
        public PoolingSystem() { }

        public T Instantiate<T>(GameObject originPrefab) where T: Object {
            // Pools are keyed by prefab name, so two prefabs with the same name share one pool.
            if (_pools.ContainsKey(originPrefab.name) && _pools[originPrefab.name].Count > 0) {
                return (_pools[originPrefab.name] as Pool<T>).Dequeue();
            }
            
            if (!_pools.ContainsKey(originPrefab.name)) {
                _pools.Add(originPrefab.name, new Pool<T>());
            }
            
            return Object.Instantiate(originPrefab).GetComponent<T>();
        }
        
        private interface IPool { int Count { get; } }
        private class Pool<T>: IPool {
            public int Count => _instancePool.Count;
            public T Dequeue() => _instancePool.Dequeue();
            public void Enqueue(T c) => _instancePool.Enqueue(c);
            
            private Queue<T> _instancePool = new Queue<T>();
        }
    }
}
