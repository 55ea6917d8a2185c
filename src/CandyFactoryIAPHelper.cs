/*
 * Maps store product IDs to the factory scene types they unlock, and answers purchase questions
 * for the rest of the game through a single instance created on first use. The constructor fills
 * two tables: one from product ID to the scene types it grants, and one from scene type to the
 * store access point name used when opening the shop. Ownership checks walk the first table in
 * reverse, collecting every product that includes a scene type and asking the purchase layer
 * whether any of them is owned. Because of this, buying the combined product unlocks both
 * factories. Store and starter UI calls depend on the enabled flag in the runtime IAP data.
 */
using UnityEngine;
using System.Collections.Generic;
using DRATEREX.IAP;

public class CandyFactoryIAPHelper {
    private bool iapSetup;
    private bool disableLocksTest;
    
    #region bundleIDs
    //bundles
    private const string allBundlesID = "com.zenletix.zenletixcandyfactory.fun.bundle01";
    private const string gumballBundleID = "com.zenletix.zenletixcandyfactory.fun.gumballfactory";
    private const string chocolateBundleID = "com.zenletix.zenletixcandyfactory.fun.chocolatefactory";
    #endregion

    /// <summary>
    /// A scene type may appear under several product IDs. The combined product lists both scene
    /// types, so a lookup by scene type can return more than one ID.
    /// </summary>
    private Dictionary<string, SceneType[]> bunddleIDSceneType;
    private Dictionary<SceneType, string> sceneTypeAccessPoints;

    private CandyFactoryIAPHelper() {
        InitialiseBunddleIDSceneType();
        InitialiseAccesspoints();
    }
    /// <summary>
    /// When set, IsSceneTypePurchased reports true for every scene type without asking the store,
    /// so every lock opens.
    /// </summary>
    public bool DsiableLocksTest{
		get {
			return disableLocksTest;
		}
		set {
			disableLocksTest = value;
		}
	}


    #region Singleton
    /// <summary>
    /// The instance is created on first access and has no thread guard. The private constructor
    /// builds both lookup tables before any caller can query them.
    /// </summary>
    public static CandyFactoryIAPHelper Instance {
        get{
            if (instance == null){
                instance = new CandyFactoryIAPHelper();
            }
            return instance;
        }
    }

    private static CandyFactoryIAPHelper instance;
    #endregion

    #region Public Functions
    public bool IsIAPEnabled(){
        return DRATEREX.Base.DPBase.Instance.RuntimeCoreData.iapInformationData.enabled;
    }

    /// <summary>
    /// Example: for chocolate, GetBundleIDsBySceneType returns the chocolate product and the
    /// combined product, and owning either one returns true. A scene type that no product grants
    /// gives an empty list and returns false.
    /// </summary>
    public bool IsSceneTypePurchased(SceneType sceneType){
        if (disableLocksTest){
            return true;
        }
        List<string> bundleIDs = GetBundleIDsBySceneType(sceneType);
        for (int i = 0; i < bundleIDs.Count; i++){
            if(IAP.HasPurchasedItem(bundleIDs[i])){
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException for a scene type with no access point;
    /// only chocolate and chewinggum are registered.
    /// </summary>
    public void OpenIAPShop(SceneType sceneType){
        string accessPointID = GetAccessPointBySceneType(sceneType);
        IAP.ShowStoreUI(accessPointID);
    }


    public int GetPurchasedCount() {
        return GetPurchasedSceneTypes ().Count;
    }
    /// <summary>
    /// The result keeps the order in which GetPurchasableSceneTypes enumerates the dictionary.
    /// </summary>
    public List<SceneType> GetPurchasedSceneTypes () {
        List<SceneType> purchased = new List<SceneType> ();
        List<SceneType> purchasableSceneTypes = GetPurchasableSceneTypes ();
        for (int i = 0; i < purchasableSceneTypes.Count; i++) {
            SceneType child = purchasableSceneTypes [i];
            if (!purchased.Contains (child) && IsSceneTypePurchased (child)) {
                purchased.Add (child);
            }
        }


        return purchased;
    }

    /// <summary>
    /// Flattens every product's scene types into one list without duplicates. With the current
    /// tables this yields chewinggum and chocolate.
    /// </summary>
    public List<SceneType> GetPurchasableSceneTypes(){
        List<SceneType> sceneTypes = new List<SceneType>();
        foreach (var item in bunddleIDSceneType){
            foreach (var item2 in item.Value){
                if (!sceneTypes.Contains(item2)){
                    sceneTypes.Add(item2);
                }
            }
        }

        return sceneTypes;
    }

    /// <summary>
    /// Returns true when any product grants the scene type, whether or not it has been bought.
    /// </summary>
    public bool IsIAPType(SceneType sceneType){
        foreach (var item in bunddleIDSceneType){
            foreach (var item2 in item.Value){
                if (item2 == sceneType){
                    return true;
                }
            }
        }
        return false;
    }

    #endregion

    #region Private Functions
    #region Initialisation
    string GetAccessPointBySceneType(SceneType sceneType){
        return sceneTypeAccessPoints[sceneType];
    }

    List<string> GetBundleIDsBySceneType(SceneType sceneType){
        List<string> bundleIDs = new List<string>();
        foreach (var item in bunddleIDSceneType){
            foreach (var item2 in item.Value){
                if (item2 == sceneType){
                    bundleIDs.Add(item.Key);
                }
            }
        }
        return bundleIDs;
    }

    void InitialiseBunddleIDSceneType(){
        bunddleIDSceneType = new Dictionary<string, SceneType[]>();
        bunddleIDSceneType.Add(gumballBundleID, new SceneType[]{ SceneType.chewinggum});
        bunddleIDSceneType.Add(chocolateBundleID, new SceneType[]{ SceneType.chocolate});
        bunddleIDSceneType.Add(allBundlesID, new SceneType[]{ SceneType.chewinggum, SceneType.chocolate});
    }

    void InitialiseAccesspoints(){
        sceneTypeAccessPoints = new Dictionary<SceneType, string>();
        sceneTypeAccessPoints.Add(SceneType.chocolate,"Map_ChocolateFactory");
        sceneTypeAccessPoints.Add(SceneType.chewinggum, "Map_GumballFactory");
    }
    #endregion

    /// <summary>
    /// Stops at the first scene type that is not owned. With no purchasable types it returns true.
    /// </summary>
    public bool HasAllPurchased(){
        List<SceneType> purchableSceneTypes = GetPurchasableSceneTypes();
        for (int i = 0; i < purchableSceneTypes.Count; i++){
            Debug.Log("SceneType:"+purchableSceneTypes[i]);
            if (!IsSceneTypePurchased(purchableSceneTypes[i])){
                Debug.Log("false");
                return false;
            }
        }
        Debug.Log("true");
        return true;
    }


    /// <summary>
    /// Raises the item-bought event for the combined product without going through the store, so
    /// listeners react as if everything was bought.
    /// </summary>
    public void FakeBought(){
        string bundleID = allBundlesID;
        CandyFactoryIAPListener.OnItemBought(bundleID);
    }

    /// <summary>
    /// Both starter UI calls do nothing while IAP is disabled.
    /// </summary>
    public void ShowStarterUI(){
        if (IsIAPEnabled()){
            IAP.ShowStarterUI();
        }
    }

    public void HideStarterUI(){
        if (IsIAPEnabled()){
            IAP.HideStarterUI();
        }
    }
    #endregion
}
