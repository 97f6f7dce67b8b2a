/*
 * Picks a crane for a building level from an array set beforehand and hands it out as an
 * ILoadedBuilding whose object comes from a FastPool. SetCranes must be called first; until then
 * GetCrane returns null.
 */
using UnityEngine;

namespace BoardKings.Building.BuildingLoader
{
    public class CraneLoader : ICraneLoader
    {
        private BuildingCrane[] _cranes;
        
        public void SetCranes(BuildingCrane[] cranes) => _cranes = cranes;

        public ILoadedBuilding GetCrane(int forLevel)
        {
            if (_cranes == null || _cranes.Length == 0) return null;
            for (var i = 0; i < _cranes.Length; i++)
            {
                // Skips cranes below the level unless it is the last one, so the first crane with
                // Level at or above forLevel wins and the last is the fallback; e.g. levels 2 and
                // 4 give the second crane for forLevel 3 and for 5.
                if (_cranes[i].Level < forLevel && i != _cranes.Length -1) continue;
                // Only the Y of the quest offset is set, from the crane's YOffset.
                var offset = new BuildingOffsetData()
                {
                    LocalQuestOffset = { y = _cranes[i].YOffset }
                };
                var result = new LoadedCrane(_cranes[i].gameObject, offset);
                return result;
            }

            return null;
        }

        private class LoadedCrane : ILoadedBuilding
        {
            public GameObject GameObject
            {
                get
                {
                    // Instantiates from the pool on first access and reuses that instance until
                    // CleanUp.
                    if (cache == null && pool != null)
                    {
                        cache = pool.FastInstantiate();
                    }
                    return cache;
                }
            }

            public BuildingOffsetData BuildingOffsetData => offset;
            
            private readonly BuildingOffsetData offset;
            
            private GameObject cache;
            private readonly FastPool pool;
            
            public LoadedCrane(GameObject obj, BuildingOffsetData offset)
            {
                this.offset = offset;
                pool = FastPoolManager.GetPool(obj);
            }

            /// <summary>
            /// Returns the instance to the pool and clears the cache, so the next GameObject access
            /// takes a new one.
            /// </summary>
            public void CleanUp()
            {
                pool.FastDestroy(cache);
                cache = null;
            }
        }
    }
}
