/*
 * Holds a box in the object's local space, draws it as a wire gizmo, and answers queries about it.
 * Contains maps a world point into local space first, so the test honors position, rotation and
 * scale. Center transforms only the box's middle. TransformedBound pairs that world center with
 * the unscaled local size, and RandomPoint and GroundArea use raw local values.
 */
using UnityEngine;

public class Volume : MonoBehaviour
{
    [SerializeField]
    private Bounds _bounds;
    [SerializeField]
    private Color _color = Color.white;

    public Vector3 Center
    {
        get { return transform.TransformPoint(_bounds.center); }
    }

    public Bounds RawBounds
    {
        get { return _bounds; }
    }

    /// <summary>
    /// Returns a point anywhere between the bound's min and max corners, each axis drawn apart.
    /// </summary>
    public Vector3 RandomPoint
    {
        get { return RawBounds.min + Vector3.Scale(new Vector3(Random.value, Random.value, Random.value), RawBounds.max - RawBounds.min); }
    }

    public Bounds TransformedBound
    {
        get { return new Bounds(Center, _bounds.size); }
    }

    public float GroundArea
    {
        // This uses local size without scale, e.g. a 4 by 6 box gives 24.
        get { return _bounds.size.x * _bounds.size.z; }
    }

    public bool Contains(Vector3 point)
    {
        Vector3 localPoint = transform.InverseTransformPoint(point);
        return _bounds.Contains(localPoint);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = _color;
        // This matrix draws the cube in the same local frame that Contains tests against.
        Matrix4x4 localToWorldMatrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.lossyScale);
        Gizmos.matrix = localToWorldMatrix;
        Gizmos.DrawWireCube(_bounds.center, _bounds.size);
    }
}
