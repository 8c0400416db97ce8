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
		Warning				=	5,
		RUNNING				=	6,
		NowActive			=	RUNNING,
		COMPLETED			=	Complete,
		FinishedSuccess		=	Complete,
		ERROR				=	Error,
		FinishedFailure		=	Error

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

	/// <summary>
	/// An action the crawler plays on each target. Before is raised first and a refusal skips the
	/// work; After is raised either way. Info is raised by the work for each item it touches, and
	/// a refusal there throws CancelException out of Execute. Actions of one type are equal.
	/// </summary>
	public abstract class BaseAction
	{
		public event ActionEventDelegate BeforeAction;
		public event ActionEventDelegate InfoAction;
		public event ActionEventDelegate AfterAction;

		public void Execute(ActionTarget target)
		{
			ActionResponse resp = OnEvent(BeforeAction, new ActionEventInfo(target.FullName, target, "Before", ActionStatus.Waiting));
			if (resp == null || resp.Approve)
				DoAction(target);
			OnEvent(AfterAction, new ActionEventInfo(target.FullName, target, "After", ActionStatus.Complete));
		}

		protected abstract void DoAction(ActionTarget target);

		protected void OnInfo(ActionTarget target, string message)
		{
			ActionResponse resp = OnEvent(InfoAction, new ActionEventInfo(target.FullName, target, message, ActionStatus.RUNNING));
			if (resp != null && !resp.Approve)
				throw new CancelException("Cancel received for target - " + target);
		}

		private ActionResponse OnEvent(ActionEventDelegate action_event, ActionEventInfo e)
		{
			ActionResponse resp = null;
			if (action_event != null)
				resp = action_event(this, e);
			return resp;
		}

		public override bool Equals(object obj)
		{
			return obj != null && GetType().Equals(obj.GetType());
		}

		public override int GetHashCode()
		{
			return GetType().GetHashCode();
		}
	}

	public class ActionResponse
	{
		private bool _approve;

		public ActionResponse(bool approve)
		{
			_approve = approve;
		}

		public bool Approve
		{
			get { return _approve; }
		}
	}

	public class ActionEventInfo
	{
		public string name;
		public object target;
		public string message;
		public ActionStatus status;

		public ActionEventInfo(string name, object target, string message, ActionStatus status)
		{
			this.name = name;
			this.target = target;
			this.message = message;
			this.status = status;
		}
	}

	public class CancelException : Exception
	{
		public CancelException(string message) : base(message) {}
	}

}
