/*
 * Marks a digit label with its slot index, which the UI's Setup reads.
 */
using UnityEngine;

namespace DPParentsLock.UI {
    public class DPParentsLockUIEnteredDigit : MonoBehaviour {
        public int digitPlace;
    }
	
}
