namespace TorlaNex.Network.Models
{
    /// <summary>
    /// First-in first-out store of messages waiting to be sent.
    /// </summary>
    public interface INetworkMessageQueue
    {
        int Count { get; }

        void Enqueue(NetworkMessage item);

        NetworkMessage Dequeue();

        bool TryEnqueue(NetworkMessage item);

        bool TryDequeue(out NetworkMessage item);

        void Reset();
    }
}
