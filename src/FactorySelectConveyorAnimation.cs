/*
 * Scrolls the conveyor texture by speed units per second, through the per-renderer material
 * instance fetched in Awake.
 */
using UnityEngine;

public class FactorySelectConveyorAnimation : MonoBehaviour {

    [SerializeField]
    private Renderer conveyor;
    [SerializeField]
    private Vector2 speed;

    private Material material;

    void Awake () {
        material = conveyor.material;
    }

    void Update () {
        material.mainTextureOffset += speed * Time.deltaTime;
    }
}
