/*
 * Keeps objects in one process-wide dictionary keyed by Guid, each with an expiry twenty minutes
 * after it is written. All access goes through the single instance and locks the dictionary
 * itself. Reads do not check expiry: callers test ContainsKey and then call ReadCache. Stale
 * entries stay readable until RecycleIfNecessary sweeps them, which happens at most once every two
 * minutes.
 */
using System;
using System.Collections.Generic;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class CacheManager
    {
        //cache duration - 20mins
        private const int CacheDuration = 60*20;
        //recycling interval - 2mins
        private const int RecyclingInterval = 60*2;

        private static readonly CacheManager _instance;

        private static Dictionary<Guid, CacheItem> cache;

        private static DateTime lastRecycling;

        private CacheManager()
        {
        }

        public static CacheManager Instance {
            get { return _instance; }
        }

        static CacheManager()
        {
            _instance = new CacheManager();
            cache = new Dictionary<Guid, CacheItem>();
            lastRecycling = DateTime.UtcNow;
        }

        /// <summary>
        /// Dictionary.Add throws when the key is already present, and that exception is swallowed.
        /// The first value and its expiry are kept and the new value is dropped, so call
        /// RemoveCache first to replace an entry.
        /// </summary>
        public void WriteCache<T>(Guid key, T value)
        {
            lock (cache)
            {
                try
                {
                    cache.Add(key, new CacheItem(value, DateTime.UtcNow.AddSeconds(CacheDuration)));
                }
                catch (ArgumentException)
                {
                }
            }
        }

        public bool ContainsKey(Guid key)
        {
            lock (cache)
            {
                return cache.ContainsKey(key);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for a missing key and InvalidCastException if T does not
        /// match the stored object.
        /// </summary>
        public T ReadCache<T>(Guid key)
        {
            lock (cache)
            {
                return (T)cache[key].Value;
            }
        }

        public void RemoveCache(Guid key)
        {
            lock (cache)
            {
                cache.Remove(key);
            }
        }

        /// <summary>
        /// Example: if the last sweep was at 10:00, a call at 10:01 returns at once, and a call at
        /// 10:03 sweeps and records 10:03. Expired keys are collected first and removed afterwards,
        /// because a Dictionary must not change while it is enumerated. RemoveCache takes the same
        /// lock again, which Monitor allows on the same thread.
        /// </summary>
        public void RecycleIfNecessary()
        {
            var dt = DateTime.UtcNow;

            lock (cache)
            {
                if (dt.Subtract(lastRecycling).TotalSeconds < RecyclingInterval)
                {
                    return;
                }

                lastRecycling = dt;

                var keys = new List<Guid>();
                foreach (var kvp in cache)
                {
                    if (dt.CompareTo(kvp.Value.ExpireDate) > 0)
                    {
                        keys.Add(kvp.Key);
                    }
                }

                foreach (var key in keys)
                {
                    RemoveCache(key);
                }
            }
        }

        public int Count {
            get {
                lock (cache)
                {
                    return cache.Count;
                }
            }
        }

        public void ClearCache()
        {
            lock (cache)
            {
                cache.Clear();
            }
        }
    }

    class CacheItem
    {
        public CacheItem(object value, DateTime expireDate)
        {
            Value = value;
            ExpireDate = expireDate;
        }

        public object Value { get; set; }
        
        public DateTime ExpireDate { get; set; }
    }
}
