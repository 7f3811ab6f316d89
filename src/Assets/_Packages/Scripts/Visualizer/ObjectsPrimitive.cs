/// <summary>
/// Names the primitive prefabs, each loaded from Resources under Primitives/ by its member name.
/// </summary>
public enum ObjectsPrimitive
{
    Cube,
    Cylinder,
    Cone,
    Sphere,
    Pyramid
}
