/*
 * A head subclass whose update runs only when DoUpdate is called.
 */
using UnityEngine;

public class RoomCharacterEye : RoomCharacterHead
{
	protected override void LateUpdate ()
	{
		
	}

	public void DoUpdate ()
	{
		base.LateUpdate ();
	}

	protected override void DoEyesUpdate ()
	{
		
	}
}
