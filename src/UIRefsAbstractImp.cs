/*
 * On Awake registers itself as the shared UIRefsAbstract instance, so the last one awakened wins.
 */
using UnityEngine;

public class UIRefsAbstractImp : UIRefsAbstract
{

	void Awake()
	{
		UIRefsAbstract.instance = this;

	}

}
