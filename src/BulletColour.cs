public enum BulletColour
{
    Red,
    Green,
    Blue
}
