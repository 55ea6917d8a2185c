/*
 * Keeps up to a fixed number of reusable SoundEvent objects, all created in the constructor.
 * GetInstance hands out the front entry, or a new event when the list is empty. Recycle keeps a
 * returned event only while the list is below that number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

namespace ZenvoRix.SoundInternal
{
    public class SoundEventPool
    {
        private List<SoundEvent> pool;
        private int size;

        public SoundEventPool(int poolSize)
        {
            this.size = poolSize;
            this.pool = new List<SoundEvent>();

            for (int i = 0; i < this.size; ++i)
            {
                this.pool.Add(new SoundEvent());
            }
        }

        public SoundEvent GetInstance()
        {
            if (this.pool.Count > 0)
            {
                var instance = this.pool[0];
                this.pool.RemoveAt(0);
                return instance;
            }
            else
            {
                return new SoundEvent();
            }
        }

        public void Recycle(SoundEvent soundEvent)
        {
            // Events returned past the limit are not kept, and nothing here resets a recycled
            // event, so the next caller gets it in whatever state it was left.
            if (this.pool.Count < this.size)
            {
                this.pool.Add(soundEvent);
            }
        }
    }
}
