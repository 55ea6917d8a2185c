/*
 * Spreads the selection-screen animals over random spawn points, showing more animals as more
 * factories are owned. The layout is rebuilt each time platform modules launch, IAP setup
 * completes or an item is bought. On each rebuild, the number of owned purchasable scene types
 * decides how many points are discarded. The animals then take the remaining points in turn, and
 * any animal left without one is hidden.
 */
using UnityEngine;
using System.Collections.Generic;

public class FactorySelectAnimalManager : MonoBehaviour {

    [SerializeField]
    private Transform[] positions;
    [SerializeField]
    private FactorySelectAnimal[] animals;

    void Awake(){
        DRATEREX.Base.DPBase.Instance.OnUtilitiesAndModulesLaunched += OnUtilitiesAndModulesLaunched;
        CandyFactoryIAPListener.OnItemBought += OnItemBought;
        CandyFactoryIAPListener.OnSetupCompleted += OnSetupCompleted;
    }

    void OnDestroy(){
        DRATEREX.Base.DPBase.Instance.OnUtilitiesAndModulesLaunched -= OnUtilitiesAndModulesLaunched;
        CandyFactoryIAPListener.OnItemBought -= OnItemBought;
        CandyFactoryIAPListener.OnSetupCompleted -= OnSetupCompleted;
    }

    /// <summary>
    /// Example: with five positions and removePositionCount 2, three points remain; the first three
    /// animals each get one at random and the other two receive null.
    /// </summary>
    void SelectAnimals(int removePositionCount){
        List<Transform> positionList = new List<Transform> (positions);
        RemovePosition(removePositionCount, positionList);
        for (int i = 0; i < animals.Length; i++){
            Transform point = null;
            if (positionList.Count > 0){
                int positionIndex = Random.Range(0, positionList.Count);
                point = positionList[positionIndex];
                positionList.RemoveAt(positionIndex);
            }
            animals[i].Initialise(point);
        }
    }

    void RemovePosition(int removePositionCount, List<Transform> positionList){
        for (int i = 0; i < removePositionCount; i++){
            // Removes random entries from the copied list only, so the serialized array keeps
            // every point for the next rebuild.
            positionList.RemoveAt(Random.Range(0, positionList.Count));
        }
    }

    void OnTriggerEnter(Collider col){
        // Only an object named Truck makes the animals wave.
        if (col.gameObject.name != "Truck"){
            return;
        }
        foreach (var item in animals){
            item.Wave();
        }
    }

    void InitialiseIAP(){
        // Example: with nothing owned, 2 points are removed; with both factories owned, none are
        // removed.
        int maxPurchableCount = 2;
        int holderCount = CandyFactoryIAPHelper.Instance.GetPurchasedCount();
        int removePositionCount = maxPurchableCount - holderCount;
        SelectAnimals(removePositionCount);
    }

    void OnItemBought(string purchaseID){
        InitialiseIAP();
    }

    void OnSetupCompleted(){
        InitialiseIAP();
    }

    void OnUtilitiesAndModulesLaunched(){
        InitialiseIAP();
    }

    void FakeSetup(){
        OnSetupCompleted();
    }
}
