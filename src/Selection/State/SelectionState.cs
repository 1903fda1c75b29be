namespace Selection.State
{
	public abstract class SelectionState
	{
		protected SelectionState(RegionSelectionProvider context)
		{
			Context = context;
		}

		protected RegionSelectionProvider Context { get; }

		// Shows the state's view model in the selection window
		public abstract void EnterState();

		/// <summary>
		/// Called before the next state's EnterState and when the selection ends. Must stop
		/// anything EnterState started.
		/// </summary>
		public abstract void LeaveState();
	}
}
