/*
 * Darkens the floor tint while any listed machine is busy and brightens it once none are. Every
 * machine is checked again whenever one of them reports an enter or an exit. It also locks the
 * vertical position of any rigidbody that hits the floor.
 */
using UnityEngine;
using DG.Tweening;

public class ChewinggumFloor : MonoBehaviour
{
    [SerializeField]
    private ChewinggumMachine[] machines;
    [SerializeField]
    private Renderer floorRenderer;
    [SerializeField]
    private Color brighColor;
    [SerializeField]
    private Color darkColor;

    private bool isDark;
    private string tintColor = "_TintColor";

    private void Awake()
    {
        foreach (ChewinggumMachine machine in machines)
        {
            machine.OnMachineEnter += CheckMachines;
            machine.OnMachineExit += CheckMachines;
        }
    }

    private void OnDestroy()
    {
        foreach (ChewinggumMachine machine in machines)
        {
            machine.OnMachineEnter -= CheckMachines;
            machine.OnMachineExit -= CheckMachines;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        // Replaces all of the body's existing constraints with a single Y position freeze, which
        // keeps rolling objects on the floor plane.
        col.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;
    }

    private void CheckMachines()
    {
        foreach (ChewinggumMachine machine in machines)
        {
            // One busy machine is enough to go dark, and the early return means MakeBright runs
            // only when no machine is busy.
            if (machine.IsBusy())
            {
                MakeDark();
                return;
            }
        }
        MakeBright();
    }

    private void MakeDark()
    {
        // The isDark flag stops repeated checks from restarting the same half-second tween.
        if (!isDark)
        {
            floorRenderer.material.DOColor(darkColor, tintColor, .5f);
            isDark = true;
        }

    }

    private void MakeBright()
    {
        if (isDark)
        {
            floorRenderer.material.DOColor(brighColor, tintColor, .5f);
            isDark = false;
        }
    }


}
