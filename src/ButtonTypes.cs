/*
 * Lists button kinds; NotDefined is first, so it is the zero default.
 */
using UnityEngine;

public enum ButtonTypes
	{
		NotDefined,
		Previous,
		Next,};
