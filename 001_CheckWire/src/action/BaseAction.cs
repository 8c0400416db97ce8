using System;

namespace CheckWire.action
{
	public enum ActionStatus 

	{

		NoState				=	0,
		Waiting				=	1,
		Error				=	2,
		Complete			=	3,
		Cancel				=	4,
		Warning				=	5

	}

	public enum ActionListenerType
	{
		Before,
		After
	}


	/// <summary>
	/// The returned ActionResponse carries a listener's approval or refusal.
	/// </summary>
	public delegate ActionResponse ActionEventDelegate(Object sender,ActionEventInfo e);

}
