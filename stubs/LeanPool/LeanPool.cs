// Stand-in for the Lean Pool plug-in (not its code): Spawn reuses a despawned copy of the prefab or
// instantiates one that keeps the prefab's name; Despawn deactivates a copy for reuse, after a delay
// in scaled time, and destroys objects the pool did not spawn. Copies destroyed meanwhile (by a scene
// load) are skipped.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lean.Pool
{
    public static class LeanPool
    {
        static readonly Dictionary<GameObject, GameObject> prefabOf = new Dictionary<GameObject, GameObject>();
        static readonly Dictionary<GameObject, List<GameObject>> despawned = new Dictionary<GameObject, List<GameObject>>();
        static LeanPoolRunner runner;

        /// <summary>A reused copy is moved, then re-activated (OnEnable runs again).</summary>
        public static GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            if (despawned.TryGetValue(prefab, out var free))
            {
                free.RemoveAll(c => c == null);
                if (free.Count > 0)
                {
                    GameObject copy = free[free.Count - 1];
                    free.RemoveAt(free.Count - 1);
                    copy.transform.position = position;
                    copy.transform.rotation = rotation;
                    copy.SetActive(true);
                    return copy;
                }
            }
            GameObject clone = Object.Instantiate(prefab, position, rotation);
            clone.name = prefab.name;
            prefabOf[clone] = prefab;
            return clone;
        }

        public static void Despawn(GameObject clone, float delay = 0)
        {
            if (clone == null) return;
            if (!prefabOf.TryGetValue(clone, out var prefab))
            {
                Object.Destroy(clone, delay);
                return;
            }
            if (delay > 0)
            {
                if (runner == null)
                {
                    var go = new GameObject("~LeanPool");
                    Object.DontDestroyOnLoad(go);
                    runner = go.AddComponent<LeanPoolRunner>();
                }
                runner.StartCoroutine(DespawnLater(clone, delay));
                return;
            }
            if (!despawned.TryGetValue(prefab, out var free)) despawned[prefab] = free = new List<GameObject>();
            if (free.Contains(clone)) return;
            clone.SetActive(false);
            free.Add(clone);
        }

        static IEnumerator DespawnLater(GameObject clone, float delay)
        {
            yield return new WaitForSeconds(delay);
            Despawn(clone);
        }

        internal static void Reset()
        {
            prefabOf.Clear();
            despawned.Clear();
            runner = null;
        }
    }

    internal sealed class LeanPoolRunner : MonoBehaviour { }
}
