/*
 * On start, reparents the wire end under the fixed point and tweens its local position and
 * rotation to zero over two seconds.
 */
using UnityEngine;
using DG.Tweening;

public class WireControll : MonoBehaviour {


	[SerializeField]
	private Transform wireEnd;
	[SerializeField]
	private Transform fixedEndPoint;

	// Use this for initialization
	void Start () {
		wireEnd.parent = fixedEndPoint;
		wireEnd.DOLocalMove (Vector3.zero, 2f);
		wireEnd.DOLocalRotate(Vector3.zero, 2f);

	}

}
