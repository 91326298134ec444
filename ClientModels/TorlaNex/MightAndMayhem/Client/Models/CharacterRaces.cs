/*
 * Character races numbered 1 to 20; none is 0.
 */
namespace TorlaNex.MightAndMayhem.Client.Models
{
	public enum CharacterRaces
	{
		Undefined = 1,
		Beast,
		Dragon,
		Orc,
		Robot,
		Human,
		Magical,
		/// <summary>
		/// Undefined2 to Undefined4 hold 8 to 10, so Machine stays at 11.
		/// </summary>
		Undefined2,
		Undefined3,
		Undefined4,
		Machine,
		Infernal,
		Construct,
		Dwarf,
		Toad,
		Elf,
		Lifeborn,
		MONSTER,
		Insect,
		Plant
	}
}
