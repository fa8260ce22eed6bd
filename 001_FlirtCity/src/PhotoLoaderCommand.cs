/*
 * Wraps a PhotoLoader so its photo load can be started later, passing the completion callback
 * through.
 */
using System;

public class PhotoLoaderCommand 
{
	private PhotoLoader mPhotoLoaderReceiver;

	public PhotoLoaderCommand (PhotoLoader receiver)
	{
		mPhotoLoaderReceiver = receiver;
	}

	public void Execute (Action onFinish)
	{
		mPhotoLoaderReceiver.StartLoadPhoto (onFinish);
	}
}
