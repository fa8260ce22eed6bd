/// <summary>
/// Minimal contract for data holders: a single Reset method, which ISocialNetwork also inherits.
/// </summary>
public interface IDataContainer {
	void Reset();
}
