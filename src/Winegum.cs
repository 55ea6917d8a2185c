/*
 * Drives one draggable gum through its customisation steps: colour, shape swaps from object pools,
 * sprinkles grown onto sprinkle points while a sprinkler runs, and one taste particle at a time.
 * On drop, a downward raycast either releases the gum into the pot or tweens it back to where
 * dragging began, and each outcome raises its own event. ChangeShape moves existing sprinkles onto
 * the new shape's points, keeping the sprinkles list and the points' Full state in step.
 */
using System;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

[SelectionBase]
public class Winegum : Candy
{
    public delegate void WinegumHandler();

    public event WinegumHandler winegumDragStart;
    public event WinegumHandler winegumPutBackToShaper;
    public event WinegumHandler winegumPutInPot;

    
    
    /// <summary>
    /// Sprinkle pools, picked by the index given to StartAddSprinkler.
    /// </summary>
    [SerializeField] private ObjectPoolScript[] sprinkle;
    /// <summary>
    /// AddTasteParticle indexes this by taste: Cool 0, Sour 1, Sweet 2, Spicy 3. It therefore needs
    /// at least four entries.
    /// </summary>
    [SerializeField] private ParticleSystem[] tasteParticles;
    [SerializeField] private ObjectPoolScript[] shapes;
    private ShapeObject visual;

    /// <summary>
    /// Colour applied to each new shape in ChangeShape. It is read from the material only in Start
    /// and otherwise changes only through SetCurrentColor.
    /// </summary>
    private Color currentColor;
    private Color aimColor;

    private bool isAddSprinklerStart = false;
    private SprinklePoint[] sprinklePoints;
    private ObjectPoolScript sprinkleToUse;

    private ZenvoRix.DPDragOnPlane drag;
    private Vector3 positionInShaper;

    private ParticleSystem currentTasteParticle;

    /// <summary>
    /// Sprinkles currently shown. Update adds and replaces entries, and ChangeShape trims the list
    /// to the new shape's point count.
    /// </summary>
    private List<GameObject> sprinkles;

    private bool isLocked = false;
    private bool isColored = false;
    private bool isSprinkled = false;
    private bool isTasted = false;
    private bool isShaped = false;


    #region Custom Method

	/// <summary>
	/// Runs the base Start first, then caches the child shape and its starting colour. Only drag
	/// start is subscribed here; drag stop is hooked in EnableDrag.
	/// </summary>
	void Start ()
    {
        base.Start();

        sprinkles = new List<GameObject>();

        visual = GetComponentInChildren<ShapeObject>();
        currentColor = visual.renderer.material.GetColor("_Color");

        SetColor(visual.renderer.material.GetColor("_Color"));
        
        drag = GetComponent<ZenvoRix.DPDragOnPlane>();
        drag.OnDragStart += HandleOnDragStart;

	}

    void HandleOnDragStart(ZenvoRix.DPDrag drag)
    {
        if (winegumDragStart != null){
            winegumDragStart();
        }
    }

	void Update ()
    {  
        if (isAddSprinklerStart)
        {
            foreach (SprinklePoint point in sprinklePoints)
            {
                // Range with int bounds excludes the maximum, so each point has a 1 in 50 chance
                // per frame. At 60 frames a second that is about 1.2 hits per second per point.
                int randomNumber = UnityEngine.Random.Range(0, 50);//越小出現的機率越高

                if (randomNumber == 1)
                {                    
                    if (point.GetPointState() == SprinklePoint.State.Full)
                    {

                        // A Full point changes only when it shows a different sprinkle kind.
                        // Switching sprinkleToUse therefore replaces old sprinkles gradually and
                        // at random.
                        if (sprinkleToUse.pooledObject.name != point.GetVisual().name)//check if the sprinkle is the same as the current
                        {
                            GameObject currentSprinkle = point.GetVisual();
                            currentSprinkle.SetActive(false);
                            sprinkles.Remove(currentSprinkle);

                            GameObject newSprinkle = sprinkleToUse.GetPooledObject();
                            newSprinkle.SetActive(true);
                            sprinkles.Add(newSprinkle);
                            point.SetVisual(newSprinkle);

                            newSprinkle.transform.parent        = point.transform;
                            newSprinkle.transform.localRotation = Quaternion.identity;
                            newSprinkle.transform.localPosition = Vector3.zero;

                            newSprinkle.transform.localScale = Vector3.zero;
                            newSprinkle.transform.DOScale(Vector3.one, 0.2f);
                        }
                    }
                    else
                    {
                        GameObject newSprinkle = sprinkleToUse.GetPooledObject();
                        newSprinkle.SetActive(true);
                        sprinkles.Add(newSprinkle);
                        
                        point.SetPointState(SprinklePoint.State.Full);
                        point.SetVisual(newSprinkle);

                        newSprinkle.transform.parent        = point.transform;
                        newSprinkle.transform.localRotation = Quaternion.identity;
                        newSprinkle.transform.localPosition = Vector3.zero;

                        newSprinkle.transform.localScale = Vector3.zero;
                        newSprinkle.transform.DOScale(Vector3.one, 0.2f);
                    }
                    
                    
                    
                }
            }

        }
    }

    public void Lock ()
    {
        isLocked = true;
    }

    public bool GetIsLocked ()
    {
        return isLocked;
    }

    public void UnLock ()
    {
        isLocked = false;
    }

    /// <summary>
    /// Records positionInShaper and subscribes HandleOnDragStop. Each EnableDrag adds a
    /// subscription that one DisableDrag removes.
    /// </summary>
    public void EnableDrag ()
    {
        drag.Enable();
        drag.enabled = true;

        drag.OnDragStop += HandleOnDragStop;
        
        MyCollider.enabled = true;

        positionInShaper = transform.position;
    }

    public void DisableDrag ()
    {
        MyCollider.enabled = false;

        drag.enabled = false;
        drag.Disable();

        drag.OnDragStop -= HandleOnDragStop;
    }

    public void AddTasteParticle (TasteType type)
    {
        ParticleSystem particleToPlay = null;

        if (type == TasteType.Cool)
        {
            particleToPlay = tasteParticles[0];
        }

        if (type == TasteType.Sour)
        {
            particleToPlay = tasteParticles[1];
        }

        if (type == TasteType.Sweet)
        {
            particleToPlay = tasteParticles[2];
        }

        if (type == TasteType.Spicy)
        {
            particleToPlay = tasteParticles[3];
        }

        

        // Repeating the current taste does nothing, so its particle keeps playing. A new taste
        // stops the old one and plays the new one with its children.
        if (particleToPlay != currentTasteParticle)
        {
            if (currentTasteParticle != null)
            {
                currentTasteParticle.Stop();
            }

            particleToPlay.Play(true);
            currentTasteParticle = particleToPlay;
        }



    }

    void HandleOnDragStop(ZenvoRix.DPDrag drag)
    {
        // Only a hit on the collider named WinegumReleasePlaneL counts as a drop in the pot. Any
        // other result, including a stop with no current touch, sends the gum back.
        bool isInWinegumReleaseArea = false;

        if (drag.currentTouch != null)
        {        
            Ray ray = new Ray(MyTransform.position, -transform.up);
            
            RaycastHit[] hits = Physics.RaycastAll(ray);
            
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.name == "WinegumReleasePlaneL")
                {
                    // Turning off isKinematic hands the gum to physics. The pot event fires only
                    // after the 0.2 second scale tween completes.
                    MyRigidbody.isKinematic = false;

                    MyTransform.DOScale(Vector3.one, 0.2f).OnComplete(delegate () 
                    {
                        if (winegumPutInPot != null)
                        {
                            winegumPutInPot();
                        }
                    });
                    
                    DisableDrag();
                    isInWinegumReleaseArea = true;
                }
            }            
        }

        if (!isInWinegumReleaseArea)
        {
            // The collider stays off during the 0.3 second return and comes back on in the
            // completion callback, before the event is raised.
            MyCollider.enabled = false;

            MyTransform.DOMove(positionInShaper,0.3f).OnComplete(delegate () 
            {
                MyCollider.enabled = true;

                if (winegumPutBackToShaper != null)
                {
                    winegumPutBackToShaper();
                }
                
            });
        }
    }

    public Renderer GetCurrentRender ()
    {
        return visual.renderer;
    }

    public void ChangeColliderTrigger (bool isTrigger)
    {
        visual.MyCollider.isTrigger = isTrigger;
    }

    public Bounds GetBounds ()
    {
        return visual.renderer.bounds;
    }

    public Collider GetCollider ()
    {
        return visual.MyCollider;
    }

    public Color GetCurrentColor ()
    {
        return currentColor;
    }

    public void SetCurrentColor(Color c)
    {
        currentColor = c;
    }

    /// <summary>
    /// Hides the old shape, moves the gum to the shaper and shows a pooled shape whose pool name
    /// equals the shaper's name. With no match, the old shape is reactivated at full scale.
    /// </summary>
    public void ChangeShape (GameObject shaper)
    {
        visual.MyTransform.localScale = Vector3.zero;

        visual.MyTransform.parent = null;
        visual.gameObject.SetActive(false);

        MyTransform.position = shaper.transform.position;

        ShapeObject newVisual = visual;

        for (int i = 0; i < shapes.Length; i++)
        {
            if (shapes[i].name == shaper.name)
            {
                newVisual = shapes[i].GetPooledObject().GetComponent<ShapeObject>();
            }
        }

        newVisual.gameObject.SetActive(true);

        newVisual.MyTransform.parent = MyTransform;
        newVisual.MyTransform.localScale = Vector3.one;
        newVisual.MyTransform.localPosition = Vector3.zero;

        newVisual.MyTransform.localRotation = Quaternion.identity;

        Renderer renderer = newVisual.renderer;

        // The old shape's points are emptied before the switch, so a reused shape starts clean and
        // is refilled below.
        SprinklePoint[] points = visual.GetComponentsInChildren<SprinklePoint>();
        
        foreach (SprinklePoint point in points)
        {
            point.SetPointState(SprinklePoint.State.Empty);
        }

        visual = newVisual;
        visual.MyCollider.enabled = true;

        renderer.material.SetColor("_Color", currentColor);

        // Points the colour fader on this object at the new renderer, so later fades change the
        // visible shape.
        GetComponent<ChangeColorGradually>().SetRenderer(renderer);

        sprinklePoints = visual.GetComponentsInChildren<SprinklePoint>();

        // Sprinkles fill the new points in order. With 5 sprinkles and 3 points, sprinkles 0 to 2
        // are seated and the other two are hidden and removed; the i-- keeps the loop on the
        // element that shifted into the removed slot.
        int pointIndex = 0;
        for (int i = 0; i < sprinkles.Count; i++)
        {
            if (pointIndex < sprinklePoints.Length)
            {
                sprinkles[i].transform.parent = sprinklePoints[pointIndex].transform;
                sprinkles[i].transform.localRotation = Quaternion.identity;
                sprinkles[i].transform.localPosition = Vector3.zero;
                sprinkles[i].transform.localScale    = Vector3.one;

                sprinklePoints[pointIndex].SetVisual(sprinkles[i]);
                sprinklePoints[pointIndex].SetPointState(SprinklePoint.State.Full);
                pointIndex++;
            }
            else
            {
                sprinkles[i].SetActive(false);
                sprinkles.RemoveAt(i);
                i--;
            }
        }
    }

    /// <summary>
    /// Returns the live list itself, so a caller's changes affect later re-seating in ChangeShape.
    /// </summary>
    public List<GameObject> GetSprinkles ()
    {
        return sprinkles;
    }

	/// <summary>
	/// While sprinkling runs, further calls are ignored, so a new sprinkle kind takes effect only
	/// after StopAddSprinkler. The points come from the shape current at this call.
	/// </summary>
	public void StartAddSprinkler (int sprinkleID)
	{
        if (!isAddSprinklerStart)
        {
            isAddSprinklerStart = true;
            sprinklePoints = visual.GetComponentsInChildren<SprinklePoint>();
            sprinkleToUse = sprinkle[sprinkleID];            
        }       
    }

    public void StopAddSprinkler ()
    {
        isAddSprinklerStart = false;
    }

    public bool IsColored 
    { 
        set { isColored = value; } 
        get { return isColored; } 
    }

    public bool IsSprinkled
    {
        set { isSprinkled = value; }
        get { return isSprinkled; }
    }

    public bool IsTasted
    {
        set { isTasted = value; }
        get { return isTasted; }
    }

    public bool IsShaped
    {
        set { isShaped = value; }
        get { return isShaped; }
    }

    #endregion
}
