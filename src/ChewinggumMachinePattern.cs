/*
 * Pattern machine: button presses while sleeping cycle through pattern holders, and while a gum is
 * inside it coordinates the walls and a central button that bounce the gum around. bumpCount gates
 * the phases. Entering sets it to 5, so FixedUpdate pulls the gum toward the button, and
 * SnappedToCenter resets it to 0, stopping the pull. Each CanBump call then counts one bounce;
 * from the fifth on it re-enables the button trigger and the pull resumes. Walls and button
 * receive this machine in Awake and are told when a gum enters and exits.
 */
using UnityEngine;
using System.Collections;
using ZenvoRix;
using System.Collections.Generic;

public class ChewinggumMachinePattern : ChewinggumMachine
{
    [SerializeField]
    private ChewinggumPatternWall[] walls;
    [SerializeField]
    private ChewinggumPatternButton patternButton;
    [SerializeField]
    private ChewinggumPatternHolder[] patterns;
    [SerializeField]
    private Transform[] buttonPatters;
    [SerializeField]
    private ParticleSystem particles;
    [SerializeField]
    private Renderer pads;
    [SerializeField]
    private float attractionForce = 9.81f;
    [SerializeField]
    private float pushingForce = 10f;
    [SerializeField]
    private float rotationSpeed = 100f;

    private int patternCount;
    private int bumpCount = 4;
    private bool snap = true;
    private Transform _transform;

    /// <summary>
    /// The Transform is looked up on first use and cached.
    /// </summary>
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

    #region Init
    protected override void Awake()
    {
        base.Awake();

        foreach (ChewinggumPatternHolder holder in patterns)
        {
            holder.Initialise(this);
        }

        foreach (ChewinggumPatternWall wall in walls)
        {
            wall.Initialise(this, patternButton, pushingForce);
        }

        patternButton.Initialise(this, rotationSpeed, pushingForce);

        // Random start index that SwapPatterns then advances by one with wrap, so the first
        // pattern shown is still random.
        patternCount = Random.Range(0, patterns.Length);
        SwapPatterns();
    }
    #endregion

    #region Events
    public override void EnterMachine(Candy candy)
    {
        base.EnterMachine(candy);

        patternButton.MachineEnter(candy);

        foreach (ChewinggumPatternWall wall in walls)
        {
            wall.GumEntered(candy as Chewinggum);
        }

        StartCoroutine(ShowAllParticles());

        bumpCount = 5;
        ChewinggumSounds.Play("PatternMachineStartup");
    }

    IEnumerator ShowAllParticles()
    {
        // Particles start 1.5 s after entry and appear wall by wall, 0.2 s apart.
        yield return new WaitForSeconds(1.5f);
        foreach (ChewinggumPatternWall wall in walls)
        {
            wall.SpawnParticles();
            yield return new WaitForSeconds(0.2f);
        }
    }

    public override void ExitMachine()
    {
        base.ExitMachine();

        // Zero stops the pull in FixedUpdate until CanBump counts back above 4.
        bumpCount = 0;

        patternButton.MachineExit();

        foreach (ChewinggumPatternWall wall in walls)
        {
            wall.GumExit();
        }

        ChewinggumSounds.Play("PatternMachineCloseup");
    }

    public override void OnTouchButton(DPRaycastHit rayHit)
    {
        base.OnTouchButton(rayHit);

        if (state == State.sleeping)
        {
            SwapPatterns();
            SpawnParticles();
        }
    }

    void SpawnParticles()
    {
        GameObject gameObject = Instantiate(particles.gameObject, particles.transform.position, particles.transform.rotation);
        ParticleSystem system = gameObject.GetComponent<ParticleSystem>();
        // Offset into a texture grid three cells wide, with rows half the texture tall: pattern 4
        // gives x = 1/3, y = 0, and pattern 0 gives x = 0, y = 0.5.
        float x = (patternCount % 3) * 0.3333333f;
        float y = 0.5f - (patternCount / 3) * 0.5f;
        system.GetComponent<Renderer>().material.mainTextureOffset = Vector2.right * x + Vector2.up * y;
        system.Play();
        Destroy(gameObject, system.duration);

    }
    #endregion

    #region Updates
    void FixedUpdate()
    {
        if (state == State.working || state == State.goingToSleep)
        {
            if (bumpCount > 4)
            {
                candyInside.MyRigidbody.AddForce((patternButton.transform.position - candyInside.MyTransform.position).normalized * attractionForce);
            }
        }
    }
    #endregion

    #region Interface
    public bool CanBump()
    {
        // Pre-increments, so starting from 0 the first four calls return true and every call from
        // the fifth on returns false.
        if (++bumpCount > 4)
        {
            patternButton.EnableTrigger(true);
            return false;
        }

        return true;
    }

    public void SnappedToCenter()
    {
        bumpCount = 0;
    }

    public ChewinggumPatternWall FindClosestToDirection(Vector3 myNormal)
    {
        ChewinggumPatternWall target = null;
        float bestDiff = float.MaxValue;

        foreach (ChewinggumPatternWall wall in walls)
        {
            // Angle between the given direction and the wall's inward facing (-forward), from 0 to
            // 180 degrees.
            float diff = Mathf.Abs(Vector3.Angle(myNormal, -wall.transform.forward));
            // Only walls more than 45 degrees away qualify, and the smallest such angle wins; if
            // no wall qualifies, the result is null.
            if (diff < bestDiff && diff > 45)
            {
                bestDiff = diff;
                target = wall;
            }
        }
         
        return target;
    }

    private void SwapPatterns()
    {
        patternCount++;
        if (patternCount >= patterns.Length)
        {
            patternCount = 0;
        }
        // buttonPatters must be at least as long as patterns; the selected entry shows at 0.7
        // scale and the rest are scaled to nothing.
        for (int i = 0; i < patterns.Length; i++)
        {
            if (i == patternCount)
            {
                patterns[i].Show();
                buttonPatters[i].localScale = Vector3.one * 0.7f;
                // Assigns the texture on the shared material, so every renderer using that
                // material changes too.
                pads.sharedMaterial.mainTexture = patterns[i].GetTexture();
            }
            else
            {
                patterns[i].Hide();
                buttonPatters[i].localScale = Vector3.zero;

            }
        }
    }

    public ChewinggumPatternHolder GetSelectedPattern()
    {
        return patterns[patternCount];
    }
    #endregion

}
