/*
 * Subclasses UITextField with an empty constructor and adds no behavior of its own.
 */
using UnityEngine;

public class PasswordTextField : UITextField
{
	public PasswordTextField()
	{
	}
}
