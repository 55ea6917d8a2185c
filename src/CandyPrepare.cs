/*
 * Turns candies into pipe-held physics objects for the result screen. PrepareCandies takes the
 * customised candies, or fake children when there are none, replaces their drag, raycast and
 * collider components, and lists them as still in the pipe. A candy leaving the pipe gets the
 * plate material and drops off the list. When the camera reaches the table, every candy still
 * listed is moved to the fall position and scaled up. PrepareCandies must run before that event
 * fires, because the handler walks the list.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenvoRix;

/// <summary>
/// prepare the physic system for candies
/// make candies in resultscreen
/// </summary>

public class CandyPrepare : MonoBehaviour {

    [SerializeField]
    private DPPlaneController dragPlane;

    [SerializeField]
    private Transform candyScalePoint;

    [SerializeField]
    private PhysicMaterial physicMaterialInPipe;

    [SerializeField]
    private PhysicMaterial physicMaterialInPlate;

    [SerializeField]
    private CameraInResultScreen camera;

    [SerializeField]
    private Transform forceFallPosition;

    private List<CandyInResultScreen> candiesInPipe;

    void Start() {
        camera.OnCameraReachTable += HandleOnCameraReachTable;
    }



    private void HandleOnCameraReachTable() {
        // Only candies that have not yet left the pipe are moved, since OnCandyOutOfPipe removes
        // the others.
        foreach (CandyInResultScreen candyInResultScreen in candiesInPipe) {
            candyInResultScreen.transform.position = forceFallPosition.position;
            candyInResultScreen.ScaleUp();
        }
    }

    private void OnCandyOutOfPipe(CandyInResultScreen candy) {
        Collider collider = candy.GetComponent<Collider>();
        collider.material = physicMaterialInPlate;
        candiesInPipe.Remove(candy);
    }


    public List<Candy> PrepareCandies() {
        List<Candy> customisedCandies = CandyManager.GetAllCustomisedCandies();
        if (customisedCandies == null || customisedCandies.Count == 0) {
            // The fallback reads Candy components under a FakeDataHelper child, used when the
            // manager returns null or an empty list.
            customisedCandies = GetComponentInChildren<FakeDataHelper>().GetFakeCandy();
        }

        candiesInPipe = new List<CandyInResultScreen>();
        foreach (Candy candy in customisedCandies) {
            InitializeCandyInResultScreen(candy);
        }

        return customisedCandies;
    }


    private void InitializeCandyInResultScreen(Candy candy) {
        {
            DPDragOnPlane dragOnPlane = candy.GetComponent<DPDragOnPlane>();
            if (dragOnPlane != null) {
                // DestroyImmediate removes the old components at once, so later GetComponent calls
                // in this frame find only the newly added ones.
                DestroyImmediate(dragOnPlane);
            }

            DPRaycastReceiver raycastReceiver = candy.GetComponent<DPRaycastReceiver>();
            if (raycastReceiver != null) {
                DestroyImmediate(raycastReceiver);
            }


            dragOnPlane = candy.gameObject.AddComponent<DPDragOnPlane>();
            dragOnPlane.SetupDragOnPlane(dragPlane, false, false, false, false, false, 10, 1f, 0.1f, 99f, false);
            dragOnPlane.planeController = dragPlane;
            dragOnPlane.dragObjectLerper.constantSpeed = true;
            dragOnPlane.dragObjectLerper.dragSpeed = 30f;
            dragOnPlane.dragObjectLerper.maxSpeedOnRelease = 0.0f;
            // Left disabled here; CandyInResultScreen.ScaleUp enables it once the candy has grown.
            dragOnPlane.Disable();
        }

        CandyInResultScreen candyInResultScreen = candy.gameObject.GetComponent<CandyInResultScreen>();
        if (candyInResultScreen == null) {
            candyInResultScreen = candy.gameObject.AddComponent<CandyInResultScreen>();
        }

        {
            candy.MyRigidbody.freezeRotation = false;
            candy.MyRigidbody.useGravity = false;
            // Kinematic and gravity-free, so the candy holds still until its rigidbody settings
            // change.
            candy.MyRigidbody.isKinematic = true;
            candy.MyRigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        }

        Collider collider = candy.GetComponent<Collider>();
        if (collider != null) {
            DestroyImmediate(collider);
        }
        // Chewing gum, matched by type or by a name containing "chewing" in any case, gets a
        // sphere of radius 0.45. Other candies get a flat 0.8 x 0.4 x 0.8 box, and both start with
        // the pipe material.
        if ((candy as Chewinggum) != null || candy.gameObject.name.ToLower().Contains("chewing")) {
            SphereCollider sc = candy.gameObject.AddComponent<SphereCollider>();
            sc.radius = 0.45f;
            sc.material = physicMaterialInPipe;
        } else {
            BoxCollider coll = candy.gameObject.AddComponent<BoxCollider>();
            coll.size = new Vector3(0.8f, 0.4f, 0.8f);
            coll.material = physicMaterialInPipe;
        }


        // Must follow the collider setup, because Initialize caches GetComponent<Collider>. The
        // OnCandyOutOfPipe subscription is how a candy later leaves candiesInPipe.
        candyInResultScreen.Initialize();
        candyInResultScreen.SetScalePoint(candyScalePoint);
        candiesInPipe.Add(candyInResultScreen);
        candyInResultScreen.OnCandyOutOfPipe += OnCandyOutOfPipe;



    }
}
