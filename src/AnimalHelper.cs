/*
 * Collects the animal from each configured position, forwards each animal's eat-finished and
 * candy-into-basket notifications through its own parameterless events, and drives all the animals
 * as a group. InitializeAnimals must run first, because every other method iterates the animals
 * array it fills. When the Halloween remote setting is on, the animals walk sideways two seconds
 * later. EnterRoom then waits moveToCandyDuration, stops those walks, idles the animals and snaps
 * each position onto its basket target.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenvoRix;
using DG.Tweening;

public class AnimalHelper : MonoBehaviour
{
    public delegate void AnimalHelperHandler();
    public event AnimalHelperHandler OnAnimalEatFinish;
    public event AnimalHelperHandler OnAnimalGetCandyIntoBasket;

    public static List<AnimalName> AvailableAnimalList;

    [SerializeField]
    Transform animalRunOutPoint;

    [SerializeField]
    AnimalPosition[] animalPositions;

    [SerializeField]
    Transform[] targetPos; // 瞬间移动到篮子中的位置

    [SerializeField]
    float moveToCandyDuration = 1f;

    CandyFactoryAnimal[] animals;

    public void InitializeAnimals()
    {
        animals = new CandyFactoryAnimal[animalPositions.Length];

        // The static list is rebuilt on every call, so it starts again with every AnimalName
        // except None.
        AvailableAnimalList = new List<AnimalName>((AnimalName[])System.Enum.GetValues(typeof(AnimalName)));
        AvailableAnimalList.Remove(AnimalName.None);

        for (int i = 0; i < animalPositions.Length; i++)
        {
            animals[i] = animalPositions[i].GetAnimal();

            // Run-out settings and event subscriptions are applied only in play mode and only for
            // positions that returned an animal.
            if (Application.isPlaying == true && animals[i] != null)
            {
                // Staggers the run-out delay by index: the animal at index 0 waits 0 s, and the
                // one at index 2 waits 0.6 s.
                animals[i].SetRunOutSettings(animalRunOutPoint.position, i * 0.3f);
                animals[i].OnEatFinished += HandleOnEatFinished;
                animals[i].OnGetCandyIntoBasket += HandleOnAnimalGetCandyIntoBasket;
            }
        }

        if (DPRemoteSettings.IsHalloweenEventEnabled)
        {
            // The method is invoked by its name string, so renaming AnimalsRunToNear would
            // silently stop the walk.
            Invoke("AnimalsRunToNear", 2f);
        }
    }

    void AnimalsRunToNear()
    {
        int index = 1;
        foreach (CandyFactoryAnimal animal in animals)
        {
            animal.RunToWindow();

            // Because index starts at 1, the first parent moves 5 units over 2 s and the second
            // moves 10 units over 4 s. Every animal therefore moves at the same 2.5 units per
            // second but travels a different distance.
            var destination = animal.transform.parent.localPosition.x + 5f * index;

            animal.transform.parent.DOLocalMoveX(destination, 2f * index).OnComplete(() =>
            {
                animal.ChangeToIdleState();

                return;
            });

            index++;
        }
    }

    void StopAnimalParentTween()
    {
        foreach (CandyFactoryAnimal animal in animals)
        {
            // Killing a tween this way does not run its OnComplete, so the animals are put back to
            // idle separately by SetAnimalsToIdle.
            animal.transform.parent.DOKill();
        }
    }

    public bool IsAnimalEating()
    {
        bool isAnimalEating = false;

        // Stops at the first animal that is eating; an empty array gives false.
        foreach (CandyFactoryAnimal animal in animals)
        {
            if (animal.IsEating)
            {
                isAnimalEating = true;
                break;
            }
        }

        return isAnimalEating;
    }

    void HandleOnEatFinished(CandyFactoryAnimal animal)
    {
        // The null check lets the event fire with no subscribers; the animal argument is not
        // passed on.
        if (OnAnimalEatFinish != null)
        {
            OnAnimalEatFinish();
        }
    }

    void HandleOnAnimalGetCandyIntoBasket(CandyFactoryAnimal animal)
    {
        if (OnAnimalGetCandyIntoBasket != null)
        {
            OnAnimalGetCandyIntoBasket();
        }
    }

    public void EnterRoom()
    {
        Invoke("MoveToCandy", moveToCandyDuration);
    }

    void MoveToCandy()
    {
        // The walk tweens are killed before the positions are moved, so they cannot keep moving
        // the parents after the snap.
        StopAnimalParentTween();

        SetAnimalsToIdle();

        for (int i = 0; i < animalPositions.Length; i++)
        {
            // targetPos needs at least as many entries as animalPositions, paired by index.
            animalPositions[i].AnimalPos.position = targetPos[i].position;
        }
    }

    void SetAnimalsToIdle()
    {
        for(int i = 0; i < animals.Length; i++)
        {
            animals[i].ChangeToIdleState();
        }
    }

    public void SayByeAndRunAway()
    {
        foreach (CandyFactoryAnimal animal in animals)
        {
            animal.SayByeAndRunAway();
        }
    }

    public void LookAtCandy()
    {
        foreach (CandyFactoryAnimal animal in animals)
        {
            animal.StartFollowFinger();
        }
    }

    public void StopLookAtCandy()
    {
        foreach (CandyFactoryAnimal animal in animals)
        {
            animal.StopFollowFinger();
        }
    }
}
