/*
 * Holds one serialized collider reference and has no behaviour.
 */
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class PlugInSprinkle : MonoBehaviour {


	[SerializeField] Collider plugDetector;
}
