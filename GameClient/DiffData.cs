/// <summary>
/// Stores an int sequence with a modified flag per position, plus two spare slots.
/// </summary>
internal class DiffData
{
	internal int Length;
	internal int[] data;
	internal bool[] modified;

	internal DiffData(int[] initData)
	{
		data = initData;
		Length = initData.Length;
		modified = new bool[Length + 2];
	}
}
