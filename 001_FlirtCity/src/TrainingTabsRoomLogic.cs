using UnityEngine;

/// <summary>
/// The training room: the slot of the training shown now.
/// </summary>
public class TrainingTabsRoomLogic : MonoBehaviour
{
	public TrainingActiveSlot activeTrainingSlot;
}
