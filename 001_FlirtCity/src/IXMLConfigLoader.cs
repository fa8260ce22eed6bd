/*
 * Loads named XML configs, passes string pairs to a handler, then signals completion.
 */
using System;

public interface IXMLConfigLoader {
	void Load( string[] names, Action< string, string > parseHandler, Action onComplete );
}
