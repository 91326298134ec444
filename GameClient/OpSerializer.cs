/*
 * Turns a value into bytes and back using MnMSerializer, with a new serializer and memory stream
 * for each call.
 */
using System.IO;
using ProtoBuf.Meta;

public class OpSerializer<TSource>
{
    public OpSerializer()
    {
    }

	public static byte[] Serialize(TSource input)
    {
        var ser = new MnMSerializer();

        using (var ms = new MemoryStream())
        {
            ser.Serialize(ms, input);
            return ms.ToArray();
        }
    }
	
	public static TSource Deserialize(byte[] input)
	{
        var ser = new MnMSerializer();
		TSource newData;
		using (var msDest = new MemoryStream(input))
		{
			// The whole array is read as a single TSource; the null argument means no existing
			// instance is supplied.
			newData = (TSource)ser.Deserialize(msDest, null, typeof(TSource));		
		}
		return newData;
	}
}
