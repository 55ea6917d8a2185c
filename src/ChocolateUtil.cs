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
		float num;
		if (customInteractionPoint)
		{
			num = (head.MyTransform.position - customInteractionPoint.position).sqrMagnitude;
		}
		else
		{
			num = (head.MyTransform.position - MyTransform.position).sqrMagnitude;
		}
		if (num < interactingDistance * interactingDistance)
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
			if (isMachineInInteractRange)
			{
				MachineExitInteractRange();
			}
			if (num < closeDistance * closeDistance)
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

	private void OnDrawGizmosSelected()
	{
		Vector3 vector = ((!customInteractionPoint) ? MyTransform.position : customInteractionPoint.position);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(vector, interactingDistance);
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere(vector, closeDistance);
	}

	public virtual void Enable()
	{
		isEnabled = true;
	}

	public virtual void Disable()
	{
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
