/*
 * Coordinates the pot in the shaper machine by wiring its child components together in Start. The
 * switch's volume drives the dial, the fire, the melt start/pause events and, once SetWinegum has
 * supplied a candy, the liquid's rise. When the liquid reaches its top, the pot becomes draggable,
 * the switch resets, the fire stops and onWinegumMelted is raised. Starting to pour clears the
 * candy. MovePotBack later returns the empty pot and leads to onEmptyPotBack.
 */
using UnityEngine;

public class PotInShaperMachine : MonoBehaviour
{
    public delegate void PotHandler();
    public event PotHandler onMeltStart;
    public event PotHandler onMeltPaused;
    public event PotHandler onPourMeltedCandyStart;
    public event PotHandler onWinegumMelted;
    public event PotHandler onEmptyPotBack;

    private FlameUnderPot flame;
    private FireParticle fire;
    private SwitchInShaper switchForHotPot;
    private LiquidInPot _liquid;
    private MeltedCandyInPot meltedCandyInPot;
    private Winegum winegum;
    private bool isMeltStart;
    private DailIndicator dailIndicator;

    public LiquidInPot Liquid
    {
        get
        {
            return _liquid;
        }
    }

    void Start()
    {
        // Only the switch, liquid and pot are null-checked before subscribing. The fire, dial and
        // the handlers below assume every child is present.
        switchForHotPot = GetComponentInChildren<SwitchInShaper>();
        if (switchForHotPot != null)
        {
            switchForHotPot.onVolumeChange += HandleonVolumeChange;
        }

        fire = GetComponentInChildren<FireParticle>();
        _liquid = GetComponentInChildren<LiquidInPot>();
        if (_liquid != null)
        {
            _liquid.onLiquidReachMaxHeight += HandleonLiquidReachMaxHeight;
        }
        meltedCandyInPot = GetComponentInChildren<MeltedCandyInPot>();
        if (meltedCandyInPot != null)
        {
            meltedCandyInPot.onPourStart += HandleonPourStart;
            meltedCandyInPot.onDragStart += HandleonDragStart;
            meltedCandyInPot.onMoveBack += HandleonMoveBack;
        }

        dailIndicator = GetComponentInChildren<DailIndicator>();
    }

    private void HandleonMoveBack()
    {
        if(onEmptyPotBack != null)
        {
            onEmptyPotBack();
        }
    }

    private void HandleonDragStart()
    {
        // Picking up the pot silences the bubbles and turns the switch back, which lowers the fire
        // through the volume events.
        _liquid.StopBubble();
        switchForHotPot.Reset();
    }

    private void HandleonPourStart()
    {
        // Clearing winegum stops later volume changes, including those from the switch's reset
        // tween, from driving the liquid. They still update the dial and fire.
        winegum = null;
        switchForHotPot.Reset();

        if(onPourMeltedCandyStart != null)
        {
            onPourMeltedCandyStart();
        }
    }

    private void HandleonLiquidReachMaxHeight()
    {
        EnablePotDrag();
        switchForHotPot.Reset();
        fire.Stop();

        if(onWinegumMelted != null)
        {
            onWinegumMelted();
        }
    }

    /// <summary>
    /// volume is the knob angle divided by 270, so the 0.5 threshold is 135°. For example, 0.6 sets
    /// the fire scale to 0.6; the first crossing above 0.5 plays the sounds and raises onMeltStart
    /// once.
    /// </summary>
    private void HandleonVolumeChange(float volume)
    {
        dailIndicator.SetVolume(volume);

        if (volume > 0.5f) // turn on
        {
            fire.SetScale(volume);

            if (!isMeltStart)
            {
                isMeltStart = true;

                WinegumScene.Instance.winegumSoundPlayer.Play("FireOn");
                WinegumScene.Instance.winegumSoundPlayer.Play("FireLoop");
                fire.Play();

                if (onMeltStart != null)
                {
                    onMeltStart();
                }
            }
        }
        else // turn off
        {
            if (isMeltStart)
            {
                // onMeltPaused is raised before the state and fire are cleared, so listeners still
                // see the melt as running.
                if (onMeltPaused != null)
                {
                    onMeltPaused();
                }

                isMeltStart = false;
                fire.Stop(); 

                WinegumScene.Instance.winegumSoundPlayer.Stop("FireLoop");
                WinegumScene.Instance.winegumSoundPlayer.Stop("BoilingGum");
            }
        }

        if (winegum != null)
        {
            // Passes the same volume on; LiquidInPot uses the same 0.5 threshold, so the fire and
            // the liquid's rise switch on and off together.
            _liquid.StartRaising(volume);
        }
    }

    public void DisableSwitch()
    {
        switchForHotPot.Reset();
    }

    public Transform GetMeltedCandyInPot()
    {
        return meltedCandyInPot.transform;
    }

    public void EnablePotDrag()
    {
        // Parents the liquid to the pot so it follows the pour tweens.
        _liquid.GetComponent<Transform>().parent = meltedCandyInPot.GetComponent<Transform>();
        meltedCandyInPot.Enable();
    }
  
    public void SetWinegum(Winegum candy)
    {
        // The candy gets physics back and moves with the pot, whose transform becomes its parent.
        candy.MyRigidbody.isKinematic = false;
        candy.MyTransform.parent = meltedCandyInPot.transform;

        switchForHotPot.Enable();
        winegum = candy;

        // The liquid takes the candy material's _Color.
        _liquid.SetLiquidColor(winegum.GetCurrentRender().material.GetColor("_Color"));
    }

    public void Reset()
    {
        isMeltStart = false;
        fire.Stop();
        switchForHotPot.Reset();
    }

    public void MovePotBack()
    {
        // The move and rotate tweens start together; only the move's completion raises onMoveBack.
        meltedCandyInPot.MovePotBack(false);
        meltedCandyInPot.RotatePotBack();
    }
}
