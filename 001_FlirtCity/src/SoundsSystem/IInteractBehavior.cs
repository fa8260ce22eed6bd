/*
 * Implementers react, through OnInteract, to one E_InteractEvents value per call.
 */
namespace SoundsSystem {
	public interface IInteractBehavior {
	 	void OnInteract( E_InteractEvents interactEvent );
	}
}
