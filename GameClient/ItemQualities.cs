/// <summary>
/// Item quality ranks, lowest first. The numbers are the values of Item.Quality; crates open with
/// the effect level of the same number.
/// </summary>
public enum ItemQualities
{
    Common = 1,
    Rare,
    Exotic,
    Legendary,
    Mythical
}
