/*
 * Base for SDK operations that run one at a time. Process creates a fresh promise, marks the
 * processor busy and runs the subclass step. The busy flag drops when that promise settles,
 * whether it succeeds or fails.
 */
using BoardKings.Game.Processor;
using MideRel.Facebook;
using MideRel.Facebook.DataTypes.SdkCallResults;
using MideRel.Logs;
using strange.extensions.promise.api;
using strange.extensions.promise.impl;

namespace BoardKings.External.Facebook.Processors
{
	public abstract class BaseFacebookProcessor : IFacebookProcessor, IFailableFacebookProcessor, IProcessor
	{
		public bool IsProcessing { get; protected set; }

		public IPromise CurrentProcess { get; private set; }

		public FacebookSdkCallFailReason LastFailReason { get; protected set; }

		protected IFacebookManager FacebookManager;

		private const string ALREADY_IN_PROCESS_FORMAT = "Processor {0} is already processing";

		protected abstract void InternalProcess();

		protected BaseFacebookProcessor(IFacebookManager facebookManager)
		{
			FacebookManager = facebookManager;
		}

		public virtual void Process()
		{
			// A second call while busy only logs a warning; callers reuse CurrentProcess instead.
			if (IsProcessing)
			{
				JalsaVio.Log($"Processor {GetType().Name} is already processing", LogLevelType.Warn);
			}
			else
			{
				StartProcess();
				InternalProcess();
			}
		}

		/// <summary>
		/// Must run before InternalProcess, which may settle CurrentProcess synchronously.
		/// </summary>
		private void StartProcess()
		{
			CurrentProcess = new Promise();
			// Registered with Finally so IsProcessing clears on success and on failure alike.
			CurrentProcess.Finally(ClearProcess);
			LastFailReason = FacebookSdkCallFailReason.None;
			IsProcessing = true;
		}

		protected void ClearProcess()
		{
			IsProcessing = false;
		}
	}
}
