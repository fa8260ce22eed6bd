/*
 * Scene-history participant that returns its state as SHData and reapplies it, with a flag for
 * scene start.
 */
namespace Scene.History
{
	public interface ISHObject
	{
		SHData GetCurrentState();
		void ApplyState(SHData a_state, bool a_sceneStart);
	}
}
