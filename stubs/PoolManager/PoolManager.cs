// Stand-in for the PathologicalGames pool manager, not the product itself: named spawn pools that
// hand out a despawned instance of a prefab again before they make a new one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        public static readonly Dictionary<string, SpawnPool> Pools = new Dictionary<string, SpawnPool>();
    }

    /// <summary>Registers itself under its object's name; its instances go under its transform.</summary>
    public class SpawnPool : MonoBehaviour
    {
        internal readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
        private readonly List<Transform> spawned = new List<Transform>();
        private readonly List<Transform> despawned = new List<Transform>();
        private readonly Dictionary<Transform, string> prefabOf = new Dictionary<Transform, string>();

        private void Awake()
        {
            PoolManager.Pools[name] = this;
        }

        private void OnDestroy()
        {
            PoolManager.Pools.Remove(name);
        }

        public Transform Spawn(string prefabName)
        {
            Transform instance = despawned.FirstOrDefault(t => prefabOf[t] == prefabName);
            if (instance != null)
            {
                despawned.Remove(instance);
                spawned.Add(instance);
                instance.gameObject.SetActive(true);
                return instance;
            }
            instance = Instantiate(prefabs[prefabName], transform).transform;
            prefabOf[instance] = prefabName;
            spawned.Add(instance);
            return instance;
        }

        /// <summary>An instance that is not spawned stays as it is.</summary>
        public void Despawn(Transform instance)
        {
            if (!spawned.Remove(instance))
            {
                return;
            }
            despawned.Add(instance);
            instance.gameObject.SetActive(false);
        }

        public bool IsSpawned(Transform instance)
        {
            return spawned.Contains(instance);
        }

        public void DespawnAll()
        {
            foreach (var instance in spawned.ToArray())
            {
                Despawn(instance);
            }
        }
    }
}
