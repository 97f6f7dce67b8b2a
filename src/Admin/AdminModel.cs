/*
 * Holds admin overrides: a startup command chosen to fail, plus settable next dice result and next
 * avatar id. Initialize, run after injection, reads the saved failure name through LanviTor and
 * then builds the list of failable names, so CommandBinder must already be injected. The list
 * always starts with "None", followed by the command types bound to StartSignal or, when that
 * binding gives nothing, every type deriving from BaseStartupCommand. A command matches when its
 * type name with "Command" removed equals the stored name, ignoring case.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using BoardKings.Admin;
using BoardKings.Game.Signals;
using BoardKings.Game.StartupSequence.Commands;
using MideRel.SaveManger;
using MideRel.Utils;
using strange.extensions.command.api;
using strange.extensions.injector.api;

namespace BoardKings.Admin
{
	public class AdminModel : IAdminModel
	{
		private const string FAIL_COMMAND_KEY = "admin.fail_startup";
		private const string COMMAND_STRING = "Command";

		private const string DEFAULT_FAIL_COMMAND = "None";

		/// <summary>
		/// Null means no startup command is set to fail.
		/// </summary>
		private string _nextStartupFailure;

		private List<string> _failableStartupCommands = new List<string>();

		public AdminModel()
		{
			// The read-only wrapper views the same list, so names added later in
			// LoadPossibleFailureCommands show through it.
			FailableStartupCommands = new ReadOnlyCollection<string>(_failableStartupCommands);
		}
		
		public byte[] NextThrowDiceResult { get; set; }

		public int? NextAvatarId { get; set; }

		[Inject]
		public ICommandBinder CommandBinder { get; private set; }

		public ReadOnlyCollection<string> FailableStartupCommands { get; private set; }

		[PostConstruct]
		public void Initialize()
		{
			LoadNextStartupFailure();
			LoadPossibleFailureCommands();
		}

		/// <summary>
		/// The index refers to FailableStartupCommands, where index 0 is "None" and clears the
		/// failure. Indices at or past the end are ignored; a chosen name is kept in memory and
		/// saved through LanviTor under FAIL_COMMAND_KEY.
		/// </summary>
		public void SetStartupCommandToFail(int failableCommandIndex)
		{
			if (failableCommandIndex >= _failableStartupCommands.Count) {
				return;
			}
			string command = FailableStartupCommands[failableCommandIndex];
			if (command == DEFAULT_FAIL_COMMAND) {
				ClearStartupFailure();
			} else {
				_nextStartupFailure = command;
				LanviTor.SaveString(FAIL_COMMAND_KEY, _nextStartupFailure, false);
			}
		}

		public bool ShouldStartaupCommandFail(Type startupCommandType)
		{
			if (startupCommandType == null) {
				return false;
			}
			// Only types deriving from BaseStartupCommand can match; any other type returns false
			// even if its name matches.
			if (!JBReflectionUtils.IsDerivingFrom<BaseStartupCommand>(startupCommandType)) {
				return false;
			}
			string readableCommandName = GetReadableCommandName(startupCommandType);
			// With nothing stored, _nextStartupFailure is null and string.Equals gives false.
			return string.Equals(readableCommandName, _nextStartupFailure, StringComparison.OrdinalIgnoreCase);
		}

		public void ClearStartupFailure()
		{
			LanviTor.DeleteKey(FAIL_COMMAND_KEY, false);
			_nextStartupFailure = null;
		}

		private void LoadNextStartupFailure()
		{
			_nextStartupFailure = LanviTor.Load(FAIL_COMMAND_KEY, (string)null);
		}

		private void LoadPossibleFailureCommands()
		{
			_failableStartupCommands.Add(DEFAULT_FAIL_COMMAND);
			IEnumerable<Type> possibleTypes = GetCommandsFromStartupSequence();
			// The fallback runs when there is no StartSignal binding or its value is not an object
			// array.
			if (possibleTypes == null) {
				possibleTypes = JBReflectionUtils.FindDerivedTypes<BaseStartupCommand>();
			}
			AddTypesToFailable(possibleTypes);
		}

		private IEnumerable<Type> GetCommandsFromStartupSequence()
		{
			ICommandBinding binding = CommandBinder.GetBinding<StartSignal>();
			if (binding == null) {
				return null;
			}
			// Only an object[] value is read as a sequence; its entries that are not Types, or do
			// not derive from BaseStartupCommand, are skipped.
			object[] sequence = binding.value as object[];
			if (sequence == null) {
				return null;
			}
			List<Type> types = new List<Type>();
			foreach (object item in sequence) {
				Type type = item as Type;
				if (type != null && JBReflectionUtils.IsDerivingFrom<BaseStartupCommand>(type)) {
					types.Add(type);
				}
			}
			return types;
		}

		private void AddTypesToFailable(IEnumerable<Type> possibleTypes)
		{
			foreach (Type possibleType in possibleTypes) {
				string failableString = GetReadableCommandName(possibleType);
				_failableStartupCommands.Add(failableString);
			}
		}

		private string GetReadableCommandName(Type commandType)
		{
			string rawCommandName = commandType.Name;
			// Every occurrence of "Command" is removed, so for example LoadConfigCommand becomes
			// LoadConfig.
			return rawCommandName.Replace(COMMAND_STRING, string.Empty);
		}
	}
}
