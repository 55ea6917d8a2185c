/*
 * Collects gums arriving from any of its rail paths and slides each one to the next free end slot,
 * in serialized order. Once as many gums have arrived as there are slots, it loads the result
 * screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class ChewinggumFinishRail : MonoBehaviour
{
    [SerializeField]
    private ChewinggumRailPath[] paths;
    [SerializeField]
    private Transform[] endPositions;

    private Queue<Vector3> finishPositions;
    private List<Chewinggum> finishedGums;
    private int count = 0;

    #region Init
    void Awake()
    {
        foreach (ChewinggumRailPath path in paths)
        {
            path.OnCompletedPath += OnCompletedPath;
        }

        finishPositions = new Queue<Vector3>();
        for (int i = 0; i < endPositions.Length; i++)
        {
            finishPositions.Enqueue(endPositions[i].position);
        }

        finishedGums = new List<Chewinggum>();
        // One arrival per end slot; the countdown reaches zero exactly when the last queued
        // position is taken.
        count = endPositions.Length;
    }

    void OnDestroy()
    {
        foreach (ChewinggumRailPath path in paths)
        {
            path.OnCompletedPath -= OnCompletedPath;
        }
    }
    #endregion

    #region Events
    void OnCompletedPath(Chewinggum gum, float velocity)
    {
        Vector3 pos = finishPositions.Dequeue();
        ChewinggumSounds.Play("ExitTube");

        // Travel time is five times the distance over the gum's entrance speed, e.g. 2 units at 10
        // gives 1 s, eased so the gum slows into its slot.
        float duration = (gum.transform.position - pos).magnitude / velocity * 5f;
        gum.MyTransform.DOMove(pos, duration).SetEase(Ease.OutCubic);

        finishedGums.Add(gum);
        CandyManager.AddCustomisedCandy(gum);
        // Clears all rigidbody constraints, including the Y freeze the spawner applies at launch.
        gum.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        count--;
        if (count == 0)
        {
            SceneLoader.LoadScene(SceneType.resultscreen);
        }
    }
    #endregion
}
