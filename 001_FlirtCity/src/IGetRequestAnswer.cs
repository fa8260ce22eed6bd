/// <summary>
/// Handles a server reply with its request batch and error code; isDestroyable flags handlers that
/// can be removed.
/// </summary>
public interface IGetRequestAnswer {
	bool isDestroyable { get; }
	void HandleAnswer(RequestBehaviour.Requests[] requests, int errorCode);
}
