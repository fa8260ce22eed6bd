/*
 * Exception type whose ToString prints only its name, without message or stack.
 */
using System;

public class EmptyUserDataException: Exception {

	public EmptyUserDataException(){}
	public EmptyUserDataException(string message) : base(message){}
	
	public override string ToString()
	{
		return string.Format("[EmptyUserDataException]");
	}
}
