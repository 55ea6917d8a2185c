/*
 * Holds one candy piece's look and status. Awake takes the renderer's material instance, turns all
 * trails off and applies the start colour. Later colour, pattern and taste calls write into that
 * material or into the trails. Outside callers set the flags and timestamps and read them back
 * through getters, and entering or leaving a machine toggles the busy flag.
 */
using UnityEngine;
using DG.Tweening;


public class Chewinggum : Candy {

    [SerializeField]
    private ChewinggumTrail[] trails;

    [SerializeField]
    private Transform shininess;

    [SerializeField]
    private Color startColor = Color.white;

    private float timer; 

    private bool isBusy;

    private Material material;

    private Transform camera;

    private const string mainColour = "_TintColor";
    private const string patternTexture = "_StampTex";

    private bool isCustomised;

    private float lastGrab;

    private bool isRespawning;
    public bool IsRespawning
    {
        get
        {
            return isRespawning;
        }
    }
    public void SetRespawningState( bool respawning )
    {
        isRespawning = respawning;
    }

    protected override void Awake () {
        base.Awake();
        // Renderer.material hands back this renderer's own copy, so colour and pattern changes
        // here affect only this piece.
        material = GetComponent<Renderer>().material;
        camera = Camera.main.transform;

        for (int i = 0; i < trails.Length; i++) {
            trails[i].Disable();
        }

        AddColour(startColor);
    }

    Transform Cam {
        get{ 
            // This also fetches the camera again when the cached one was destroyed, because
            // Unity's null check treats destroyed objects as null.
            if (camera == null) {
                camera = Camera.main.transform;
            }
            return camera;
        }
    }

    public void StartTimer()
    {
        timer = Time.time;
    }

    public float GetTimer()
    {
        // Gives the seconds since the last StartTimer call; before any call the start is 0, so
        // this equals Time.time.
        return Time.time - timer;
    }

    public void AddPattern(Texture2D pattern) {
        material.SetTexture(patternTexture, pattern);
    }

    public void AddColour(Color colour) {
        material.SetColor(mainColour, colour);
        SetColor(colour);
    }

    public void ChangeTaste(ChewinggumTasteHolder taste) {
        // Starts at index 1, so trail 0 is never switched here. The trail whose index equals the
        // taste's enum value is enabled and the rest are disabled; a taste with value 2 lights
        // only trails[2].
        for (int i = 1; i < trails.Length; i++) {
            if (i == (int)taste.GetTaste()) {
                trails[i].Enable();
            }
            else {
                trails[i].Disable();
            }
        }
        SetTaste(taste.GetTaste());
    }

    public override void EnteredMachine(BaseMachine machine) {
        base.EnteredMachine(machine);
        SetBusy(true);
    }

    public override void LeftMachine(BaseMachine machine) {
        base.LeftMachine(machine);
        SetBusy(false);
    }

    public void SetBusy(bool busy) {
        isBusy = busy;
    }

    public Color GetColor() {
        return material.GetColor(mainColour);
    }

    public void SetCustomised() {
        isCustomised = true;
    }

    public bool IsCustomised() {
        return isCustomised;
    }

    public override void DisablePhysics() {
        base.DisablePhysics();
    }

    public void Grab() {
        lastGrab = Time.time;
    }

    public float GetLastGrabTime()
    {
        return lastGrab;
    }

	void Update () {
		
		if(enabled)
		{
			// Turns the shininess child to face the camera position each frame.
			shininess.rotation = Quaternion.LookRotation(Cam.position - shininess.position);
		}
	}

    public bool IsBusy() {
        return isBusy;
    }

    void OnCollisionEnter(Collision col) {
        ChewinggumSounds.Play("BallBounceNormal");
    }
}
