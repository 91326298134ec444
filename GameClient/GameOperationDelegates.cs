using TorlaNex.MightAndMayhem.Client.Models;

/// <summary>
/// Handles one server operation taken off the server queue; GameOperations.ServerOpMappings holds one per op.
/// </summary>
public delegate void ServerOperationHandler(ServerOperationItemModel op);

/// <summary>
/// Called when a client operation has completed, with the operation's result.
/// </summary>
public delegate void GameOperationCompletedHandler(object sender, GameOperationCompletedEventArgs e);

/// <summary>
/// An operation that can wait in a GameOperationsQueue; the queue numbers client items as they are enqueued.
/// </summary>
public interface IGameOperationItem
{
    void SetSequence(int seq);
}
