/*
 * Moves a dragged object toward its target, and usePhysics chooses how. One way sets the transform
 * each frame; the other changes the Rigidbody velocity. In transform mode the last step is kept in
 * lastProgress and its length is queued over a window of frames. OnEndDrag caps that step, and the
 * not-dragged update keeps applying it with decay. Init must run before any movement call, because
 * it sets the owning DPDrag and creates the queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace ZenvoRix {

	[System.Serializable]
	public class DPBasicDragObjectLerper {

		[HideInInspector]
		public float dragSpeed = 10f;
 
		[HideInInspector]
		public bool constantSpeed = false;

		[HideInInspector]
		public float maxSpeedOnRelease = 1f;

		[Range(0,1)][HideInInspector]
		public float reduceSpeedAfterReleaseFactor = 0.1f;

		[HideInInspector]
		public bool stopMovementWhenClamping;

		[HideInInspector]
		public float speedToSurface = 99f;

		[HideInInspector]
		public bool usePhysics;

		[HideInInspector]
		public int dragAverageFramesWindow = 10;

		protected Vector3 lastProgress = Vector3.zero;
		protected DPDrag draggingScript;
		protected Queue<float> draggingProgressAverages;


		public virtual void Init(DPDrag draggingScript)
		{
			this.draggingScript = draggingScript;
			this.draggingProgressAverages = new Queue<float>(dragAverageFramesWindow);
		}

		public virtual void Destroy()
		{

		}
		
		public virtual void MoveOnUpdateWhenDragged( Vector3 targetPos )
		{
			if(!usePhysics)
			{
				Vector3 vectorToTarget = targetPos - this.draggingScript.transform.position;
				
				InterpolateWithNoPhysicsWhenDragged( vectorToTarget );
				
				// Only the latest dragAverageFramesWindow step lengths stay queued; older ones are
				// dropped.
				draggingProgressAverages.Enqueue(lastProgress.magnitude);
			
				while(draggingProgressAverages.Count > dragAverageFramesWindow)
				{
					draggingProgressAverages.Dequeue();
				}
			}
		}

		public virtual void MoveOnUpdateWhenNotDragged()
		{
			InterpolateWithNoPhysicsWhenNotDragged();
		}

		public void MoveOnFixedUpdateWhenDragged( Vector3 targetPos )
		{
			// Kinematic bodies are skipped, since velocity changes do not move them.
			if(usePhysics && !this.draggingScript.GetComponent<Rigidbody>().isKinematic)
			{
				Vector3 vectorToTarget = targetPos - this.draggingScript.transform.position;
				
				InterpolateWithPhysicsWhenDragged( vectorToTarget );
			}
		}

		public void MoveOnFixedUpdateWhenNotDragged()
		{
			if(usePhysics && !this.draggingScript.GetComponent<Rigidbody>().isKinematic)
			{
				InterpolateWithPhysicsWhenNotDragged();
			}
		}
		

		protected virtual void InterpolateWithPhysicsWhenDragged( Vector3 distanceToTarget )
		{
			float speedToUse = !draggingScript.isInSurface ? speedToSurface : dragSpeed;
			
			// Computes the velocity needed to arrive within one step, then caps it: 0.5 units over
			// 0.02 s is 25, clamped to 10 when dragSpeed is 10. A VelocityChange of desired minus
			// current sets the velocity to that value regardless of mass.
			Vector3 desiredSpeed = distanceToTarget / Time.deltaTime;
			
			desiredSpeed = Vector3.ClampMagnitude( desiredSpeed , speedToUse );
			
			this.draggingScript.GetComponent<Rigidbody>().AddForce( desiredSpeed - this.draggingScript.GetComponent<Rigidbody>().velocity , ForceMode.VelocityChange );
		}
		
		
		protected virtual void InterpolateWithPhysicsWhenNotDragged()
		{
			// Off the surface the body is stopped outright; on the surface it keeps its velocity.
			if( !draggingScript.isInSurface )
			{
				draggingScript.GetComponent<Rigidbody>().AddForce( - this.draggingScript.GetComponent<Rigidbody>().velocity , ForceMode.VelocityChange ) ;
				
				draggingScript.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
			}
		}

		
		protected virtual void InterpolateWithNoPhysicsWhenDragged( Vector3 vectorToTarget )
		{		
			Vector3 nextStepVector = Vector3.zero;
				
			if( !draggingScript.isInSurface )
			{
				nextStepVector = vectorToTarget.normalized * Time.deltaTime * speedToSurface;
			}
			else
			{
				// With constantSpeed, a target more than one unit away is treated as exactly one
				// unit away, so the step stops growing with distance.
				if( constantSpeed )
				{
					Vector3 normalizedVectorToTarget = vectorToTarget.normalized;
				
					if( vectorToTarget.magnitude > normalizedVectorToTarget.magnitude )
					{
						vectorToTarget = normalizedVectorToTarget;
					}
				}
			
				// The step is proportional to the distance: distance 2, dragSpeed 10 and deltaTime
				// 0.02 give 0.4 units, and with constantSpeed it would be 0.2.
				nextStepVector = Time.deltaTime * dragSpeed * vectorToTarget;	
			}
			
			// Never steps past the target; when constantSpeed shortened the vector, the cap is
			// that unit length.
			nextStepVector = ClampNextStepVector( nextStepVector ,vectorToTarget );
			
			draggingScript.transform.position = draggingScript.transform.position + nextStepVector;
				
			lastProgress = nextStepVector;

		}

		private Vector3 ClampNextStepVector( Vector3 nextStepVector , Vector3 vectorToTarget )
		{
			if( nextStepVector.magnitude > vectorToTarget.magnitude )
				return vectorToTarget;
			else
				return nextStepVector;
		}

		
		protected virtual void InterpolateWithNoPhysicsWhenNotDragged()
		{
			draggingScript.transform.position = draggingScript.transform.position + lastProgress ;
				
			// The decay per frame is 0.5 + 0.5 × (1 − factor): a factor of 0.1 gives 0.95, 0 keeps
			// full speed and 1 halves it.
			lastProgress *= 0.5f + 0.5f* ( 1 - reduceSpeedAfterReleaseFactor ) ;
		}


		public void OnEndDrag( DPTouch releasedTouch )
		{
			float averageProgress = 0;
			
			if(draggingProgressAverages.Count > 0)
			{
				foreach(float progressThisFrame in draggingProgressAverages)
				{
					averageProgress = averageProgress + progressThisFrame;
				}
				
				averageProgress = averageProgress / draggingProgressAverages.Count;
				
				// Recent steps averaging 0.2 cap a final step of 0.5 to 0.2, and maxSpeedOnRelease
				// then caps it again.
				lastProgress = Vector3.ClampMagnitude(lastProgress , averageProgress);		
			}
			
			if(lastProgress.magnitude > maxSpeedOnRelease)
			{
				lastProgress = Vector3.ClampMagnitude(lastProgress , maxSpeedOnRelease);	
			}
			
			draggingProgressAverages.Clear();

		}


		public void OnClamping()
		{
			// When enabled, clamping zeroes the Rigidbody motion and the release glide and clears
			// the step history.
			if(this.stopMovementWhenClamping)
			{
				this.draggingScript.GetComponent<Rigidbody>().velocity = Vector3.zero;
				this.draggingScript.GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
				this.lastProgress = Vector3.zero;
				
				this.draggingProgressAverages.Clear();
			}
		}
	}
}
