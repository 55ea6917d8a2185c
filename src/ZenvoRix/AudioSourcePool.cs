/*
 * Keeps a fixed-size stock of AudioSource copies made from one prefab and parented under the given
 * transform, so callers borrow with GetInstance and hand back with Recycle instead of
 * instantiating each time. The constructor fills the list up front. GetInstance takes from the
 * front of the list and makes a fresh copy when it is empty. Recycle keeps a returned source only
 * while the list is below its starting size and destroys the rest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

#pragma warning disable 0618

namespace ZenvoRix
{
    public class AudioSourcePool
    {
        private AudioSource prefab;
        private List<AudioSource> pool;
        private int size;
        private Transform parent;

        public AudioSourcePool(AudioSource targetPrefab, int poolSize, Transform parent)
        {
            this.prefab = targetPrefab;
            this.size = poolSize;
            this.parent = parent;
            this.pool = new List<AudioSource>();

            for (var i = 0; i < this.size; ++i)
            {
                var instance = MonoBehaviour.Instantiate(this.prefab);
                instance.transform.parent = parent;
                this.pool.Add(instance);
            }
        }

        public AudioSource GetInstance()
        {
            if (this.pool.Count > 0)
            {
                var instance = this.pool[0];
                this.pool.RemoveAt(0);
                return instance;
            }
            else
            {
                var instance = MonoBehaviour.Instantiate(this.prefab);
                instance.transform.parent = this.parent;
                return instance;
            }
        }

        public void Recycle(AudioSource audioSrc)
        {
            // With size 4 and 4 already stored, a fifth returned source is destroyed, so the pool
            // never holds more than its starting size.
            if (this.pool.Count < this.size)
            {
                this.pool.Add(audioSrc);
            }
            else
            {
                MonoBehaviour.Destroy(audioSrc.gameObject);
            }
        }
    }
}
