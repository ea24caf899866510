/// <summary>
/// Material of a collided object, which picks the collision sound's material switch.
/// </summary>
public enum CollisionMaterial
{
    None,
    Metal,
    Wood,
    Concrete,
    Plastic,
    Meat,
    Box,
    Can,
    Container,
    Shelving
}
