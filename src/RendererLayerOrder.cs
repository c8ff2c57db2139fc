/*
 * Copies the inspector's sorting layer name and order onto one MeshRenderer once in Awake; later
 * field changes are not reapplied.
 */
using UnityEngine;

public class RendererLayerOrder : MonoBehaviour
{
    [SerializeField] private MeshRenderer _meshRenderer;
    [SerializeField] private string _sortingLayerName = "Default";
    [SerializeField] private int _sortingOrder;

    private void Awake()
    {
        _meshRenderer.sortingLayerName = _sortingLayerName;
        _meshRenderer.sortingOrder = _sortingOrder;
    }
}
