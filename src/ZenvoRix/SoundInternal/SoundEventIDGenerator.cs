/*
 * Hands out increasing integer IDs from one counter, starting at 1 on the first call.
 */
using System;
using UnityEngine;
using Random = System.Random;

namespace ZenvoRix.SoundInternal
{
    public class SoundEventIDGenerator
    {
        private int curInUseNumber;

        public SoundEventIDGenerator()
        {
            this.curInUseNumber = 0;
        }

        public int GetID()
        {
            this.curInUseNumber++;

            // When the counter hits Int32.MaxValue that value is never returned: it resets to 0,
            // logs an error and returns 0, so IDs repeat after the wrap.
            if (this.curInUseNumber >= Int32.MaxValue)
            {
                this.curInUseNumber = 0;
                Debug.LogError("Current in use id is out of range, force to start at 0!");
            }

            return this.curInUseNumber;
        }
    }
}
