/// <summary>
/// The six elements, numbered from 0 in this order; a random roll from 0 to 6 is compared with
/// them, so 6 matches none.
/// </summary>
public enum ElementTypes
{
    Life,
    Death,
    Ignis,
    Glacies,
    Electro,
    Venefic
}
