/*
 * Spins this object every frame by localRotationSpeed degrees per second around its local axes,
 * scaled by frame time.
 */
using UnityEngine;

public class ChocolateGearRotation : MonoBehaviour
{
	[SerializeField]
	private Vector3 localRotationSpeed;

	private Transform _transform;

	private void Awake()
	{
		_transform = GetComponent<Transform>();
	}

	private void Update()
	{
		_transform.localRotation *= Quaternion.Euler(localRotationSpeed * Time.deltaTime);
	}
}
