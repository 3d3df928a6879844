// Stand-ins for the maker's engine library: engine.pools (object pools), engine.utils (the sound
// setting), engine.utils.bmob.utils (the online parameters service) and engine.Ad (the ad service,
// a plain stand-in that loads and shows no ads).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace engine.pools
{
    public class GameObjectPool
    {
        readonly GameObject _prefab;
        internal readonly Stack<GameObject> _free = new Stack<GameObject>();

        internal GameObjectPool(GameObject prefab)
        {
            _prefab = prefab;
        }

        // A freed object of this pool, active again, or a new copy of the prefab.
        public GameObject Obtain()
        {
            if (_free.Count > 0)
            {
                var freed = _free.Pop();
                freed.SetActive(true);
                return freed;
            }
            var made = UnityEngine.Object.Instantiate(_prefab);
            Pools.owners[made] = this;
            return made;
        }
    }

    public static class Pools
    {
        internal static readonly Dictionary<GameObject, GameObjectPool> owners = new Dictionary<GameObject, GameObjectPool>();

        // Objects are made as they are asked for; the counts are not needed here.
        public static GameObjectPool Create(string name, GameObject prefab, int initCount, int maxCount) => new GameObjectPool(prefab);

        // Makes the object inactive and returns it to the pool it came from (the scripts pass false).
        public static void Free(GameObject gameObject, bool destroy)
        {
            gameObject.SetActive(false);
            owners[gameObject]._free.Push(gameObject);
        }
    }
}

namespace engine.utils
{
    public class Sounds
    {
        public static Sounds inst = new Sounds();

        // The sound setting, on by default.
        public bool IsSound = true;

        // No audio device here: the clip is logged when sound is on.
        public void PlayOneShotSound(string group, string name)
        {
            if (IsSound)
            {
                Debug.Log("sound " + group + "/" + name);
            }
        }
    }
}

namespace engine.utils.bmob.utils
{
    public class Param
    {
        public static Param inst = new Param();

        // The chance (0 to 1) the service holds under each name; only a test sets one.
        public readonly Dictionary<string, float> chances = new Dictionary<string, float>();

        public bool RandAdParams(string name) => chances.TryGetValue(name, out var chance) && UnityEngine.Random.value < chance;
    }
}

namespace engine.Ad
{
    public static class AdManager
    {
        // Only a test's own call sets it: no video is ever loaded here.
        public static bool rewardedVideoLoaded;

        public static bool IsLoadedRewardedVideo() => rewardedVideoLoaded;

        public static void ShowDialog(string name, Action callback) => Debug.Log("ad dialog " + name);
    }
}
