/*
 * Each frame, looks at the chocolate on the watched conveyor that is closest to this button. If
 * that chocolate is customized, the button blinks until it is pressed. A press hands the chocolate
 * to the finished area, removes it from every checker and conveyor controller, and raises the
 * button at once.
 */
using UnityEngine;

[RequireComponent(typeof(ZenvoRix.DPRaycastReceiver))]
public class ChocolateFinishedCandyButton : MonoBehaviour
{
    [SerializeField] private ChocolateConveyorChecker conveyorChecker;
    [SerializeField] private FinishedConveyor finishedArea;
    [SerializeField] private ChocolateButton button;
    bool isBlinking = false;

    private void Update()
    {
        if (conveyorChecker.IsBusy())
        {
            // IsBusy means the tracked list is not empty, so a chocolate is returned here.
            Chocolate customizedChocolate = conveyorChecker.GetClosestChocolate(transform.position);
            if (customizedChocolate.IsCustomized())
            {
                if (button.IsBusy())
                {
                    finishedArea.PutInside(customizedChocolate);
                    ChocolateConveyorChecker.RemoveFromCheckers(customizedChocolate);
                    Conveyor.RemoveFromControllers(customizedChocolate.GetComponent<CandyConveyorController>());
                    button.MoveUp();
                    StopBlinking();
                }
                else
                {
                    StartBlinking();
                }
            }
        }
        else
        {
            StopBlinking();
        }
    }

    private void StartBlinking()
    {
        // The flag limits calls to state changes, so the button's blink loop is not restarted
        // every frame.
        if (!isBlinking)
        {
            isBlinking = true;
            button.StartBlinking();
        }
    }

    private void StopBlinking()
    {
        if (isBlinking)
        {
            isBlinking = false;
            button.StopBlinking();
        }
    }
}
