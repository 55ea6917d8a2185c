/*
 * An empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;

public class PandaControll : MonoBehaviour
{
	
}
