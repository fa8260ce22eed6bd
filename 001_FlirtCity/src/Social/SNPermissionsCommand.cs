using System.Collections.Generic;

namespace Social
{
	/// <summary>
	/// Reads the permissions the user granted. When some of the needed ones are missing, it asks
	/// for them with a login command made by the same factory, and completes after that login.
	/// </summary>
	public abstract class SNPermissionsCommand : SNBaseCommand
	{
		private string[] mNeededPermissions;
		private ISNBaseFactory mFactory;
		private List<string> mGrantedPermissions = new List<string>();
		private SNBaseCommand mLoginCommand;

		protected SNPermissionsCommand(string[] perms, ISNBaseFactory factory)
		{
			mNeededPermissions = perms;
			mFactory = factory;
		}

		protected void AddPermission(string permission)
		{
			if (!mGrantedPermissions.Contains(permission))
				mGrantedPermissions.Add(permission);
		}

		protected void OnRequestCompleted()
		{
			List<string> missing = new List<string>();
			if (mNeededPermissions != null)
			{
				foreach (string perm in mNeededPermissions)
				{
					if (!mGrantedPermissions.Contains(perm))
						missing.Add(perm);
				}
			}

			if (missing.Count == 0 || mFactory == null)
			{
				CallComplete();
				return;
			}

			mLoginCommand = mFactory.GetLogin(OnLoginComplete, missing.ToArray());
			mLoginCommand.Run();
		}

		private void OnLoginComplete(string token)
		{
			if (mLoginCommand != null)
			{
				mLoginCommand.Clear();
				mLoginCommand = null;
			}
			CallComplete();
		}

		protected override void OnComplete()
		{}

		protected override void OnClear()
		{
			mFactory = null;
			mNeededPermissions = null;
			if (mLoginCommand != null)
			{
				mLoginCommand.Clear();
				mLoginCommand = null;
			}
		}
	}
}
