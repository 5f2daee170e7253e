/*
 * Copies the inspector-set sorting layer name and order onto this object's MeshRenderer once, in
 * Awake.
 */
using UnityEngine;

public class TextMeshSortingLayer : MonoBehaviour
{
    public string sortingLayerName;
    public int sortingOrder;

    void Awake()
    {
        var renderer = GetComponent<MeshRenderer>();
        renderer.sortingLayerName = sortingLayerName;
        renderer.sortingOrder = sortingOrder;
    }
}
