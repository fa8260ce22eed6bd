/*
 * Limits how many photo loads run at once. A command starts immediately while there is capacity
 * and otherwise waits in a first-in-first-out list. Each finished load frees a slot and starts the
 * next queued command.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
 
public class PhotoLoaderManager : Singleton<PhotoLoaderManager>
{
	private List<PhotoLoaderCommand> mCommandQueue = new List<PhotoLoaderCommand>(); 

	private const int MAX_LOAD_COUNT = 10;

	private int mLoadingsInProgress;
	
	public PhotoLoaderManager ()
	{
	}
	
	public void LoadPhoto(PhotoLoaderCommand command)
	{
		// The count is compared as at most MAX_LOAD_COUNT before it is incremented, so eleven
		// loads can run together.
		if (mLoadingsInProgress <= MAX_LOAD_COUNT)
		{
			mLoadingsInProgress++;
			command.Execute (OnLoadFinished);
		}
		else
		{
			mCommandQueue.Add(command);
		}
	}

	public void RemovePhoto(PhotoLoaderCommand command)
	{
		if (mCommandQueue.Contains(command))
		{
			mCommandQueue.Remove(command);
		}
	}

	private void OnLoadFinished()
	{
		mLoadingsInProgress--;
		if (mLoadingsInProgress <= MAX_LOAD_COUNT)
		{
			StartLoadingFromQueue();
		}
	}
	
	private void StartLoadingFromQueue()
	{		
		if (mCommandQueue.Count > 0)
		{
			mLoadingsInProgress++;
			PhotoLoaderCommand command = mCommandQueue[0];
			mCommandQueue.Remove(command);
			command.Execute(OnLoadFinished);		 
		}
	}
}
