using UnityEngine;

/// <summary>
/// Component with no behaviour: Start and Update are empty.
/// </summary>
public class Clothes : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
