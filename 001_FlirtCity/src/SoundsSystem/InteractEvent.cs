/*
 * Component that plays its configured interaction sound through AudioSystem whenever FireEvent is
 * called.
 */
using UnityEngine;

namespace SoundsSystem
{
	public class InteractEvent : MonoBehaviour
	{
		public E_InteractEvents interactEvent ;
		
		void Start ()
		{   
		}
		
		public void FireEvent()
		{
			ResourceSingletonBehaviour<AudioSystem>.instance.OnInteract(interactEvent);
		}
	}
}
