/*
 * A stub view controller whose pop callbacks do nothing and which always allows the current scene
 * to be popped.
 */
namespace FlirtCity.Navigation
{
	public class DummyPushableViewController : IPushableViewController
	{
		public DummyPushableViewController()
		{
		}
		
		#region IPushableViewController implementation
		public void WillPopCurrensScene ()
		{
			
		}

		public bool ShouldPopCurrentScene ()
		{
			return true;
		}

		public void DidPopCurrensScene ()
		{
			
		}
		
		#endregion
	}
}
