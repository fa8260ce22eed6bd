/*
 * Holds the tab icon objects set in the inspector; it has no behaviour of its own.
 */
using UnityEngine;


public class BuffTabIcons : MonoBehaviour
{
    public GameObject[] tabs;
}
