using UnityEngine;

public class BaseFXManager: MonoBehaviour 
{	
	//
	// Названия дефолтного класса инстатнцированых эффектов неправильные, поэтому надо их наименовать правильно
	//
	protected void NormalizeName(GameObject go)
	{
        // Example: "Spark(Clone)" becomes "Spark". Every occurrence of the suffix is removed.
        go.name = go.name.Replace("(Clone)", string.Empty);
	}
}
