/*
 * Keeps a rectangle centred on the plane transform and sized by width and height. It answers
 * whether a point lies on it, where a point or a touch meets it, and the nearest point inside its
 * edges. An object whose DPDragOnPlane keeps its offset gets its own parallel rectangle through
 * its position, created on first query. Init builds the main rectangle and must come before any
 * projection. Refresh rebuilds the rectangle and every projection, and gizmo drawing calls it when
 * the cached transform or size differs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZenvoRix
{
	public class DPPlaneController : MonoBehaviour {
		
		public Transform 	plane;
		public float 		width;
		public float 		height;
		
		private Vector3 	lastCenterPosition;
		private Quaternion 	lastCenterRotation;
		
		private float 		lastWidth;
		private float		lastHeight;
		public bool			fillGizmo;
		private PlaneInfo 	myPlaneInfo;
		
		/// <summary>
		/// Holds a plane whose normal is forward, plus the corners of a width by height rectangle
		/// along right and up: A top left, B top right, C bottom left, D bottom right.
		/// </summary>
		class PlaneInfo {
			private Plane collisionPlane_;
				
			public PlaneInfo(Vector3 center , Vector3 forward , Vector3 right , Vector3 up , float width, float height ) 
			{
				collisionPlane_ = new Plane(forward,center);
				
				Init( center , right ,  up ,  width,  height );
			}

			public Plane collisionPlane
			{
				get{ return collisionPlane_;}
			}
			
			public Vector3 pointA { get; set; }
			public Vector3 pointB { get; set; }
			public Vector3 pointC { get; set; }
			public Vector3 pointD { get; set; }
			
			public void Refresh(Vector3 center , Vector3 forward , Vector3 right , Vector3 up , float width, float height)
			{		
				collisionPlane_.SetNormalAndPosition(forward,center);
				
				Init( center , right , up , width , height );
			}
			
			public void Init(Vector3 center , Vector3 right , Vector3 up , float width, float height)
			{
				// A centre at the origin, right along x, up along y, width 4 and height 2 give A
				// (-2,1), B (2,1), C (-2,-1) and D (2,-1).
				Vector3 halfRight = right * width /2;
				Vector3 halfUp = up * height /2;
				
				pointA = center - halfRight + halfUp;
				pointB = center + halfRight + halfUp;
				
				pointC = center - halfRight - halfUp;
				pointD = center + halfRight - halfUp;
			}
			
			public void DrawPlane()
			{
				Gizmos.DrawLine( pointA, pointB );
				Gizmos.DrawLine( pointB, pointD );
				
				Gizmos.DrawLine( pointD, pointC );
				Gizmos.DrawLine( pointC, pointA );
			}
		}			
			
		/// <summary>
		/// Stores the parallel rectangles keyed by dragged object; GetPlaneInfoForDraggedObject
		/// adds them on demand and only DisassociateDraggedObjectFromSurface removes them.
		/// </summary>
		private Dictionary<DPDrag, PlaneProjection> planeProjections = new Dictionary<DPDrag, PlaneProjection>() ;
		
		public void AssociateDraggedObjectWithSurface( DPDrag draggedObject )
		{
			// Repeat calls keep the existing projection, so its offset stays as first measured
			// until RefreshDraggedObjectOffsetPlane.
			if( ! planeProjections.ContainsKey( draggedObject ) )
			{
				PlaneProjection newProjection = new PlaneProjection( this , draggedObject );
				
				planeProjections.Add(draggedObject , newProjection);
			}
		}
		
		public void RefreshDraggedObjectOffsetPlane( DPDrag draggedObject )
		{
			if( planeProjections.ContainsKey( draggedObject ) )
			{
				planeProjections[draggedObject].Refresh( draggedObject );
			}
		}
		
		public void DisassociateDraggedObjectFromSurface( DPDrag draggedObject )
		{
			if( planeProjections.ContainsKey( draggedObject ) )
			{
				planeProjections.Remove( draggedObject );
			}
		}
		
		public bool InSurface( Vector3 pointX, DPDrag draggedObject )
		{
			PlaneInfo planeInfo = GetPlaneInfoForDraggedObject( draggedObject );
				
			if( planeInfo == null ) return false;
			
			// A point within 0.01 units on either side of the plane counts as on it.
			return Mathf.Abs(planeInfo.collisionPlane.GetDistanceToPoint( pointX )) < 0.01f ;
		}
		
		public Vector3 RaycastPointOnSurface( Vector3 pointX, DPDrag draggedObject )
		{
			PlaneInfo planeInfo = GetPlaneInfoForDraggedObject( draggedObject );
			
			float distance;
			
			// The ray starts one unit behind the point along forward. A negative Raycast distance
			// is still used, so the point moves onto the plane from either side; a ray parallel to
			// the plane returns the point unchanged.
			Ray ray = new Ray( pointX - plane.forward , plane.forward );

			if( planeInfo.collisionPlane.Raycast( ray , out distance ) || distance < 0 )
			{
				return ray.GetPoint( distance );
			}
			else
				return pointX;

		}	
		
		public Vector3 RaycastTouchPointOnSurface( Vector3 touchScreenPoint , Camera cam, DPDrag draggedObject)
		{
			PlaneInfo planeInfo = GetPlaneInfoForDraggedObject( draggedObject );
			
			float distance;
			
			Ray ray = cam.ScreenPointToRay( touchScreenPoint );

			// A touch whose ray misses the plane, for example parallel to it or pointing away,
			// leaves the object where it is.
			if( planeInfo.collisionPlane.Raycast( ray , out distance ) )
			{
				return ray.GetPoint( distance );
			}
			else
				return draggedObject.transform.position;
		}
		
		public Vector3 SetIntoBounds( Vector3 pointX, DPDrag draggedObject )
		{
			PlaneInfo planeInfo = GetPlaneInfoForDraggedObject( draggedObject );
			
			// CheckPointInLine gives 1 before the first point, -1 past the second and 0 between.
			// Vertically, 1 means above AB and -1 below CD. Horizontally, 1 means left of AC and
			// -1 right of BD.
			int verticalChecker = CheckPointInLine( planeInfo.pointA , planeInfo.pointC, pointX);
			
			int horizontalChecker = CheckPointInLine( planeInfo.pointA  , planeInfo.pointB ,pointX );
			
			List<Vector3> projectionsToCheck = new List<Vector3>();
			
			if(verticalChecker == 1)
			{
				Vector3 refPointOnLineA = SetPointInLine( planeInfo.pointA  , planeInfo.pointB,pointX);
				
				projectionsToCheck.Add(refPointOnLineA);
				
				AddHorizontalRefs( horizontalChecker, pointX , ref projectionsToCheck, planeInfo);
			}
			else if(verticalChecker == -1)
			{
				Vector3 refPointOnLineB = SetPointInLine(planeInfo.pointC,  planeInfo.pointD,pointX);
				
				projectionsToCheck.Add(refPointOnLineB);
				
				AddHorizontalRefs( horizontalChecker, pointX , ref projectionsToCheck, planeInfo);
			}
			else
			{
				AddHorizontalRefs( horizontalChecker, pointX  , ref projectionsToCheck, planeInfo);
			}
			
			// The nearest candidate wins, and a point inside both ranges comes back unchanged.
			// With A (-2,1) to D (2,-1), the point (3,0) is only right of the rectangle, so it
			// projects onto edge DB and returns (2,0).
			return GetClosestRef( projectionsToCheck , pointX);
		}
		
		public void Init()
		{
			if( myPlaneInfo == null )
				myPlaneInfo = new PlaneInfo( plane.position , plane.forward , plane.right , plane.up , width , height );
		}
		
		
		public void OnDrawGizmos()
		{
			DrawAxes();
			
			DrawPlane();
			
			DrawParallelPlanes();
		}

		private void DrawAxes()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine( plane.transform.position , plane.transform.position + plane.transform.right * 1 );
			Gizmos.color = Color.blue;
			Gizmos.DrawLine( plane.transform.position , plane.transform.position + plane.transform.up * 1 );
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine( plane.transform.position , plane.transform.position + plane.transform.forward * 1 );
		}
		
		private void DrawPlane()
		{
			// In edit mode the rectangle is built on demand, so the gizmo shows without Init.
			if(!Application.isPlaying &&  myPlaneInfo == null)
				myPlaneInfo = new PlaneInfo( plane.position , plane.forward , plane.right , plane.up , width , height );
			
			if(NeedToRefresh())
				Refresh();
			
			Gizmos.color = Color.magenta;
			
			if( fillGizmo == true )
			{
				// The filled box uses this component's transform, which may differ from the plane
				// transform that the outline uses.
				Gizmos.matrix = transform.localToWorldMatrix;
				
				Gizmos.DrawCube(Vector3.zero , new Vector3( width , height , 0.1f) );
				
				Gizmos.matrix = Matrix4x4.identity;
			}
			
			myPlaneInfo.DrawPlane();
			
		}
		
		private void DrawParallelPlanes()
		{
			foreach( var p in planeProjections )
			{
				Gizmos.color = Color.red;			
				p.Value.planeInfo.DrawPlane();			
			}
		}
		
		
		/// <summary>
		/// Makes a parallel copy of the main rectangle, shifted along forward by the object's
		/// signed distance from the main plane, so the object keeps its depth.
		/// </summary>
		class PlaneProjection
		{ 
			private DPPlaneController planeReference;
			
			public PlaneInfo planeInfo;
			
			public PlaneProjection( DPPlaneController planeReference , DPDrag draggedObject )
			{
				this.planeReference = planeReference;
				
				Vector3 projectionCenter = GetProjectionCenter( planeReference , draggedObject );
			
				planeInfo = new PlaneInfo( projectionCenter , planeReference.plane.forward , planeReference.plane.right ,
					planeReference.plane.up , planeReference.width , planeReference.height );
			}
			
			private Vector3 GetProjectionCenter(DPPlaneController planeReference , DPDrag draggedObject )
			{
				// Reads the main plane, so Init or the edit-mode gizmo must have built it first.
				float distanceToPoint = planeReference.myPlaneInfo.collisionPlane.GetDistanceToPoint(draggedObject.transform.position);
				
				return planeReference.plane.position + planeReference.plane.forward * distanceToPoint;
			}
			
			public void Refresh( DPDrag draggedObject )
			{
				Vector3 projectionCenter = GetProjectionCenter( planeReference , draggedObject );
			
				planeInfo.Refresh( projectionCenter , planeReference.plane.forward , this.planeReference.plane.right ,
					this.planeReference.plane.up , planeReference.width , planeReference.height );
			}
		}
		
		private bool NeedToRefresh()
		{
			if( ( plane.transform.position != lastCenterPosition ||
				plane.transform.rotation != lastCenterRotation   ||
				width != lastWidth 								  ||
				height != lastHeight ) )
				return true;
				
			return false;
		}
		
		public void Refresh ()
		{
			// The cache is updated first, so NeedToRefresh stays false until the plane or its size
			// changes again.
			lastCenterPosition = plane.position;
			
			lastCenterRotation = plane.rotation;
			
			lastWidth = width;
			
			lastHeight = height;
			
			if(myPlaneInfo != null)
			{
				myPlaneInfo.Init( plane.position , plane.right , plane.up , width , height );
				myPlaneInfo.Refresh( plane.position , plane.forward , plane.right , plane.up , width , height );
			}
			
			// Each projection is measured again from its object's current position, so offsets
			// follow the objects as well as the moved plane.
			foreach(var p in planeProjections)
			{
				p.Value.Refresh(p.Key);
			}
		}
		
		private void AddHorizontalRefs( int horizontalChecker, Vector3 pointX , ref List<Vector3> projectionsToCheck, PlaneInfo planeInfo )
		{
			if(horizontalChecker == 1)
			{
				Vector3 refPointOnLineC = SetPointInLine( planeInfo.pointA  , planeInfo.pointC,pointX);
				
				projectionsToCheck.Add(refPointOnLineC);
			}
			else if(horizontalChecker == -1)
			{		
				Vector3 refPointOnLineD = SetPointInLine(planeInfo.pointD  , planeInfo.pointB, pointX);
				
				projectionsToCheck.Add(refPointOnLineD);
			}
		}


		private Vector3 GetClosestRef( List<Vector3> refs, Vector3 pointX)
		{
			if( refs.Count > 0)
			{
				Vector3 closestRef = new Vector3();
				
				float minDistance = float.MaxValue;
				
				foreach( Vector3 point in refs)
				{
					float currentDistance = Vector3.Distance( point , pointX);
					
					if( currentDistance < minDistance)
					{
						minDistance = currentDistance;
						
						closestRef = point;
					}
				}
				
				return closestRef;
			}
			else
			
				return pointX;
		}

		
		private int CheckPointInLine( Vector3 pointMax ,Vector3 pointMin  , Vector3 pointX  )
		{			
			// Compares positions along the direction from pointMax to pointMin. A (-2,1) to C
			// (-2,-1) gives the direction (0,-2): a point at y 2 scores -4, below A's -2, so the
			// method returns 1.
			if(Vector3.Dot(pointX , ( pointMin - pointMax )) < Vector3.Dot(pointMax , ( pointMin - pointMax )) )
			{
				return 1;			
			}
			else if(Vector3.Dot(pointX , ( pointMin - pointMax ))  > Vector3.Dot(pointMin , ( pointMin - pointMax )))
			{
				return -1;
			}
			else
			{
				return 0;
			}
		}
		
		private Vector3 SetPointInLine(Vector3 pointA , Vector3 pointB ,Vector3 point)
		{
			// Projects onto the infinite line through both points, then clamps the result to the
			// segment.
			Vector3 projectionPoint = Vector3.Project(point - pointA , pointB - pointA ) + pointA;
			
			// make sure it is between point A and B
			return ClampPointIntoLine(pointA , pointB , projectionPoint);
		}
		
		
		private Vector3 ClampPointIntoLine( Vector3 pointA , Vector3 pointB, Vector3 point)
		{
			Vector3 vectorAB = pointB - pointA;
			
			Vector3 vectorAPoint = point - pointA ;
			
			float dotAB_APoint = Vector3.Dot(vectorAPoint , vectorAB );
			
			// A projection at or behind A snaps to A; one further from A than B is snaps to B.
			if(dotAB_APoint > 0)
			{
				if(vectorAPoint.magnitude > vectorAB.magnitude)
				{
					//not between A and B
					point = pointB;
				}
			}
			else
			{
				//before point A
				point = pointA;
			}
				
			return point;
			
		}
		
		private PlaneInfo GetPlaneInfoForDraggedObject( DPDrag draggedObject )
		{
			// Querying an object with keepOffsetFromSurface registers its projection as a side
			// effect; every other object uses the main rectangle.
			DPDragOnPlane dragOnPlaneScriptForObject = draggedObject.GetComponent<DPDragOnPlane>();
			
			
			if( dragOnPlaneScriptForObject != null)
			{
				if( dragOnPlaneScriptForObject.keepOffsetFromSurface )
				{
					AssociateDraggedObjectWithSurface( draggedObject );
					
					if( planeProjections.ContainsKey( draggedObject ) )
					{
						return planeProjections[draggedObject].planeInfo;
					}
					else
					{
						return myPlaneInfo;
					}
				}
				else
				{
					return myPlaneInfo;
				}
				
			}
			else
			{
				return myPlaneInfo;
			}
		}
	}
}
