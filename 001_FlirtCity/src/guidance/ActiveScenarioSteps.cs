namespace guidance
{
	public abstract partial class ActiveScenario<TCommand> where TCommand : GuideCommand
	{
		/// <summary>
		/// Moves to the next command: past the last one the scenario finishes; a command that
		/// cannot start completes its step as failed; otherwise the view changes to the command's
		/// data and the command starts once the old step is hidden.
		/// </summary>
		private void NextStep()
		{
			if (_commands == null)
			{
				return;
			}

			_curStep++;
			if (_curStep >= _commands.Count)
			{
				Finish();
				return;
			}

			TCommand cmd = _commands[_curStep];
			if (!cmd.PreStart())
			{
				StepComplete(false);
				return;
			}

			_view.NextStep(cmd.Start, cmd.GetViewData());
		}
	}
}
