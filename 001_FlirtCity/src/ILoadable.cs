/*
 * Load state: an inProgress flag, plus onLoaded, which passes the finished loadable back to its
 * listeners.
 */
using System;

public interface ILoadable {
	event Action<ILoadable> onLoaded;
	bool inProgress { get; }
}
