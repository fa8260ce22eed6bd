using UnityEngine;

/// <summary>
/// The training shown in the training room, with the button that starts it.
/// </summary>
public class TrainingActiveSlot : MonoBehaviour
{
	public UIButton button;
	public TrainingRoom.Data training;
}
