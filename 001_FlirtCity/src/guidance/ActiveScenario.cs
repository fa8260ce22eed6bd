/*
 * Runs a list of guide commands one step at a time, using a factory supplied by the subclass to
 * build each command from JSON and wire its completion back into StepComplete. The view is
 * activated at start and destroyed at finish, when the owner's callback learns whether the run was
 * terminated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace guidance
{
	public abstract partial class ActiveScenario<TCommand> where TCommand : GuideCommand
	{
		protected List<TCommand> 		_commands;

		private int _curStep;
		private Action<bool>			_onFinish;
		private GuideView				_view;
		private CommandFactory<TCommand> _factory;

		public ActiveScenario(GuideView a_view, Action<bool> a_onFinish)
		{
			_view = a_view;
			_onFinish = a_onFinish;
			_curStep = -1;
		}

		public void StartScenario(JSONArray a_json)
		{
			_factory = CreateFactory(StepComplete);
			_commands = new List<TCommand>();
			InsertCommands(a_json);
			_view.Activate();

			NextStep();
		}

		public void Terminate()
		{
			if (_commands != null && _curStep >= 0 && _curStep < _commands.Count)
				_commands[_curStep].Terminate();

			Finish(true);
		}

		protected void InsertCommands(JSONArray a_json)
		{
			// Iterating backwards while inserting at the same index keeps the JSON order: with
			// _curStep 2 and [A, B], B goes to 3, then A to 3, leaving A, B.
			for (int i = a_json.Count-1; i >= 0; i--)
			{
				TCommand cmd = _factory.Create(a_json[i]);
				int index = _curStep + 1;

				_commands.Insert(index, cmd);
			}
		}

		protected virtual void StepComplete(bool a_value)
		{
			NextStep();
		}

		protected abstract CommandFactory<TCommand> CreateFactory(Action<bool> a_commandCallback);

		protected virtual void Finish(bool termination)
		{
			_commands.Clear();
			_commands = null;

			_view.Deactivate();
			UnityEngine.Object.Destroy(_view.gameObject);
			_view = null;
			
			_onFinish(termination);
		}

		private void Finish()
		{
			Finish(false);
		}
	}
}
