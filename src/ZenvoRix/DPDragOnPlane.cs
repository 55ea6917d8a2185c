/*
 * Moves a dragged object over the surface held by a DPPlaneController. Each frame the current
 * touch is raycast onto that surface, and the world point that results goes to a
 * DPBasicDragObjectLerper, which does the actual moving in Update and FixedUpdate. The class fills
 * in the touch, drag, idle, release and clamping hooks of its DPDrag base and keeps the base's
 * isInSurface flag current from the plane controller. The controller also tracks which objects
 * keep their offset from it, and keepOffsetFromSurface registers or unregisters this object there.
 * Awake must run before SetupDragOnPlane, because the setup writes into the lerper that Awake
 * creates.
 */
namespace ZenvoRix
{
    using UnityEngine;

    /// <summary>
    /// This class drags an object on a plane.
    /// </summary>
    public class DPDragOnPlane : DPDrag
    {
        /// <summary>
        /// The drag-plane.
        /// </summary>
        [EasyEditor.Inspector(group = "Basic Settings")]
        public DPPlaneController planeController;

        /// <summary>
        /// Moves the object towards its target position.
        /// </summary>
        [HideInInspector]
        public DPBasicDragObjectLerper dragObjectLerper;

        /// <summary>
        /// Indicates if the object is aligned with the plane every time the user starts dragging the object.
        /// </summary>
        [HideInInspector]
        public bool alignObjectWithPlane;

        /// <summary>
        /// Indicates if the object keeps the current offset from the plane.
        /// </summary>
        [SerializeField, HideInInspector]
        private bool _keepOffsetFromSurface; 

        /// <summary>
        /// Automatically clamps the object into the plane when the user ends dragging the object or when the object
        /// is being dragged and the plane moves.
        /// </summary>
        [HideInInspector]
        public bool clampIntoPlaneBounds;

        /// <summary>
        /// Indicates the initial touch offset prior to the user's grabbing.
        /// </summary>
        protected Vector3 initialTouchOffset;


        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ZenvoRix.DPDragOnPlane"/> keep offset from surface.
        /// </summary>
        /// <value><c>true</c> if keep offset from surface; otherwise, <c>false</c>.</value>
        public bool keepOffsetFromSurface
        {
            get
            {
                return this._keepOffsetFromSurface;
            }
            // Setting the property, unlike writing the field, also updates the plane controller's
            // association, so planeController must be assigned first; with no controller only the
            // flag changes.
            set
            {
                this._keepOffsetFromSurface = value;

                if(this.planeController != null)
                {
                    if(this._keepOffsetFromSurface)
                    {
                        this.planeController.AssociateDraggedObjectWithSurface(this);
                    }
                    else
                    {
                        this.planeController.DisassociateDraggedObjectFromSurface(this);
                    }
                }
            }
        }


        /// <summary>
        /// Unity's Awake function.
        /// </summary>
        protected void Awake()
        {
            // A lerper assigned beforehand is kept, otherwise a default one is created; either way
            // it is bound to this component before the base Awake runs.
            if(this.dragObjectLerper == null)
            {
                this.dragObjectLerper = new DPBasicDragObjectLerper();
            }

            this.dragObjectLerper.Init(this);

            if(this.planeController != null)
            {
                this.planeController.Init();
            }

            base.Awake();
        }

        /// <summary>
        /// Unity's OnDestroy function.
        /// </summary>
        protected void OnDestroy()
        {
            // Skipped outside play mode, so destroying the object in the editor leaves the
            // controller's association as it was.
            if(Application.isPlaying)
            {
                base.OnDestroy();

                if(this.planeController != null)
                {
                    this.planeController.DisassociateDraggedObjectFromSurface(this);
                }
            }
        }

        /// <summary>
        /// Gets the point in world space of the target position of the object being dragged.
        /// </summary>
        /// <returns>The point in world space of the target position of the object being dragged.</returns>
        private Vector3 GetTargetPositionOnSurface()
        {
            Vector2 touchPos = this.currentTouch.touchPosition;

            // Compute currentTouchPos, taking into account the initial offset
            if(this.keepInitialTouchOffset)
            {
                // When keepInitialTouchOffset is set, the base's initialOffset is subtracted in
                // screen space: a touch at (500, 300) with an offset of (20, -10) is raycast at
                // (480, 310).
                touchPos -= this.initialOffset;
            }
            // The plane controller converts the adjusted screen point into the world-space target,
            // given the raycast camera and this component.
            return this.planeController.RaycastTouchPointOnSurface(touchPos, this.raycastCamera, this);
        }

        /// <summary>
        /// Applies specific behaviour on-touch. Refreshes the offset from the dragging surface and aligns the object
        /// with it if required.
        /// </summary>
        /// <param name="raycastHit">The raycast-hit.</param>
        protected override void ApplySpecificBehaviourOnTouch(DPRaycastHit raycastHit)
        {
            // Refresh the offset between the object and the plane
            if(this.keepOffsetFromSurface)
            {
                // Re-measured at every grab, so the offset kept is the one the object has at the
                // moment it is picked up.
                this.planeController.RefreshDraggedObjectOffsetPlane(this);
            }

            // Align the object with the plane
            if(this.alignObjectWithPlane)
            {
                // Assigning forward rebuilds the rotation from that direction alone, so any
                // earlier roll about it is discarded.
                this.transform.forward = this.planeController.plane.transform.forward;
            }
        }

        /// <summary>
        /// Applies specific behaviour while dragging. Moves the object towards the target position.
        /// </summary>
        protected override void ApplySpecificBehaviourWhileDragging()
        {
            // With no plane controller there is no surface to follow, and the object is left where
            // it is while dragged.
            if(this.planeController != null)
            {
                // Refreshed before the move, so the flag reflects the position from the previous
                // step.
                this.isInSurface = this.planeController.InSurface(this.transform.position, this);

                Vector3 newPos = this.GetTargetPositionOnSurface();

                // Move the object towards the target position
                this.dragObjectLerper.MoveOnUpdateWhenDragged(newPos);
            }
        }

        /// <summary>
        /// Applies specific behaviour when the object is not being dragged during an Update frame.
        /// </summary>
        protected override void ApplySpecificBehaviourOnUpdateWhenNotDragged()
        {
            if(this.planeController != null)
            {
                this.isInSurface = this.planeController.InSurface(this.transform.position, this);
            }

            // No target is given here; the lerper alone decides any motion while no touch holds
            // the object.
            this.dragObjectLerper.MoveOnUpdateWhenNotDragged();
        }

        /// <summary>
        /// Applies specific behaviour when the object is being dragged during a FixedUpdate frame.
        /// </summary>
        protected override void ApplySpecificBehaviourOnFixedUpdateWhenDragged()
        {
            // The FixedUpdate path repeats the raycast instead of reusing the Update result, so
            // the physics-step move targets the touch as it stands at that step.
            if(this.planeController != null)
            {
                this.isInSurface = this.planeController.InSurface(this.transform.position, this);

                Vector3 newPos = this.GetTargetPositionOnSurface();

                this.dragObjectLerper.MoveOnFixedUpdateWhenDragged(newPos);
            }
        }

        /// <summary>
        /// Applies specific behaviour when the object is not being dragged during a FixedUpdate frame.
        /// </summary>
        protected override void ApplySpecificBehaviourOnFixedUpdateWhenNotDragged()
        {
            // Unlike the Update-side idle hook, this one does not refresh isInSurface.
            this.dragObjectLerper.MoveOnFixedUpdateWhenNotDragged();
        }

        protected override void ApplySpecificBehaviourOnReleased(DPTouch releasedTouch)
        {
            // The touch at release goes to the lerper, which owns all behaviour after the drag
            // ends.
            this.dragObjectLerper.OnEndDrag(releasedTouch);
        }

        protected override void ApplyClamping()
        {
            // The position before any clamping is kept so that the final result can be compared
            // with it.
            Vector3 oldPos = this.transform.position;

            base.ApplyClamping();

             // If the object has been clamped with respect to the screen and the object must be clamped
             // also with respect to the drag plane, then clamp it
            if(this.clampIntoPlaneBounds)
            {
                // Plane bounds are applied after the base clamp, so they decide where the two
                // disagree.
                this.transform.position = this.planeController.SetIntoBounds(this.transform.position, this);
            }

             // Determine whether the clamp has really clamped to the object itself
            bool clamp = this.transform.position != oldPos;

             // If it has been clamped, call special ApplyClamping function
            if(clamp)
            {
                // The comparison above uses Unity's approximate Vector3 equality, so a correction
                // shorter than about 1e-5 does not count as a clamp and the lerper is not told.
                this.dragObjectLerper.OnClamping();
            }
        }

        /// <summary>
        /// Unity's OnDrawGizmos function.
        /// </summary>
        private void OnDrawGizmos()
        {
            // Unity calls this in edit mode as well as in play mode, on every scene-view repaint,
            // not only when the object moves.
            if(this.planeController != null)
            {

                // Refresh the drag plane whenever the object is moved in the editor
                this.planeController.RefreshDraggedObjectOffsetPlane(this);
            }
        }

        /// <summary>
        /// Refreshes the DragOnPlane component.
        /// </summary>
        public void RefreshDragPlane()
        {
            // Delegates entirely to the plane controller.
            this.planeController.Refresh();
        }

        /// <summary>
        /// Sets up the on-plane dragging behvaiour in one call.
        /// </summary>
        /// <param name="planeController">The drag-plane component.</param>
        /// <param name="alignObjectWithPlane">Indicates if the object is aligned with the plane every time the user starts dragging the object.</param>
        /// <param name="keepOffsetFromSurface">Indicates if object keeps the current offset from plane.</param>
        /// <param name="clampIntoPlaneBounds">Indicates whether the object must be clamped when the user ends dragging, so that it keeps inside the plane.</param>
        public void SetupDragOnPlane(
            DPPlaneController planeController,
            bool alignObjectWithPlane = false, bool keepOffsetFromSurface = false, bool clampIntoPlaneBounds = false,
            bool clampIntoScreen = false, bool constantSpeed = false, int dragAverageFramesWindow = 10, float maxSpeedOnRelease = 1f,
            float reduceSpeedAfterReleaseFactor = 0.1f, float speedToSurface = 99f, bool stopMovementWhenClamping = false
        )
        {
            // Assigned first because the keepOffsetFromSurface setter two lines below registers
            // with whichever controller is set at that moment.
            this.planeController = planeController;
            this.alignObjectWithPlane = alignObjectWithPlane;
            this.keepOffsetFromSurface = keepOffsetFromSurface;
            this.clampIntoPlaneBounds = clampIntoPlaneBounds;
            this.clampIntoScreen = clampIntoScreen;

            // These writes go to the lerper that Awake makes sure exists, so this setup must come
            // after Awake.
            this.dragObjectLerper.constantSpeed = constantSpeed;
            this.dragObjectLerper.dragAverageFramesWindow = dragAverageFramesWindow;
            this.dragObjectLerper.maxSpeedOnRelease = maxSpeedOnRelease;
            this.dragObjectLerper.reduceSpeedAfterReleaseFactor = reduceSpeedAfterReleaseFactor;
            this.dragObjectLerper.speedToSurface = speedToSurface;
            this.dragObjectLerper.stopMovementWhenClamping = stopMovementWhenClamping;

            // Needs a Rigidbody on the same object, since the GetComponent result is used
            // directly.
            this.GetComponent<Rigidbody>().useGravity = false;
        }
    }
}
