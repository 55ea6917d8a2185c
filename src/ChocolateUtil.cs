/*
 * Base class for tools placed around the arm that react to how close the current head is. While
 * enabled, Update measures the head's squared distance to the tool, or to its custom interaction
 * point, and calls enter, stay and exit hooks for two zones. The interacting radius is checked
 * first, and the close radius only outside it. The enter hooks report an interaction to the
 * container, and subclasses override the hooks. Disable runs the exit hook for any zone still
 * occupied before switching off.
 */
using UnityEngine;

[SelectionBase]
public class ChocolateUtil : MonoBehaviour
{
	protected ChocolateMachineArm machine;

	protected ChocolateMachineHead head;

	protected ChocolateUtilsContainer container;

	[SerializeField]
	private float closeDistance;

	[SerializeField]
	private float interactingDistance;

	[SerializeField]
	protected Transform customInteractionPoint;

	private Transform _transform;

	protected bool isEnabled;

	protected bool isMachineInInteractRange;

	protected bool isMachineInCloseRange;

	public Transform MyTransform
	{
		get
		{
			if (_transform == null)
			{
				_transform = GetComponent<Transform>();
			}
			return _transform;
		}
	}

	public void Initialise(ChocolateMachineArm machineArm, ChocolateMachineHead machineHead, ChocolateUtilsContainer utilsContainer)
	{
		machine = machineArm;
		head = machineHead;
		container = utilsContainer;
	}

	private void Update()
	{
		if (!isEnabled)
		{
			return;
		}
		// Squared distances avoid a square root. An interactingDistance of 2 compares against 4.
		float sqrDistance;
		if (customInteractionPoint)
		{
			sqrDistance = (head.MyTransform.position - customInteractionPoint.position).sqrMagnitude;
		}
		else
		{
			sqrDistance = (head.MyTransform.position - MyTransform.position).sqrMagnitude;
		}
		if (sqrDistance < interactingDistance * interactingDistance)
		{
			if (!isMachineInInteractRange)
			{
				MachineEnteredInteractRange();
			}
			else
			{
				MachineStayInteractRange();
			}
		}
		else
		{
			// Close range is only updated outside interact range. A head that moves from the close
			// zone into the interact zone keeps isMachineInCloseRange true until it leaves the
			// interact zone.
			if (isMachineInInteractRange)
			{
				MachineExitInteractRange();
			}
			if (sqrDistance < closeDistance * closeDistance)
			{
				if (!isMachineInCloseRange)
				{
					MachineEnteredCloseRange();
				}
				else
				{
					MachineStayCloseRange();
				}
			}
			else if (isMachineInCloseRange)
			{
				MachineExitCloseRange();
			}
		}
	}

	protected virtual void MachineEnteredInteractRange()
	{
		isMachineInInteractRange = true;
		container.Interacted();
	}

	protected virtual void MachineExitInteractRange()
	{
		isMachineInInteractRange = false;
	}

	protected virtual void MachineStayInteractRange()
	{
	}

	protected virtual void MachineEnteredCloseRange()
	{
		isMachineInCloseRange = true;
		container.Interacted();
	}

	protected virtual void MachineExitCloseRange()
	{
		isMachineInCloseRange = false;
	}

	protected virtual void MachineStayCloseRange()
	{
	}

	/// <summary>
	/// Editor only: the red sphere shows the interacting radius and the blue one the close radius.
	/// </summary>
	private void OnDrawGizmosSelected()
	{
		Vector3 centre = ((!customInteractionPoint) ? MyTransform.position : customInteractionPoint.position);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(centre, interactingDistance);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(centre, closeDistance);
	}

	public virtual void Enable()
	{
		isEnabled = true;
	}

	public virtual void Disable()
	{
		// The exit hooks run before the flag drops, so subclasses still see the head leave.
		if (isMachineInInteractRange)
		{
			MachineExitInteractRange();
		}
		if (isMachineInCloseRange)
		{
			MachineExitCloseRange();
		}
		isEnabled = false;
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}
}
