/*
 * Generic mini-game lifecycle built from coroutines and signals. Setup activates the object, runs
 * the subclass's SetupMiniGame coroutine and then dispatches MiniGameSetupComplete. Execute
 * dispatches MiniGameExecuted, runs ExecuteMiniGame, dispatches MiniGameFinished and then cleans
 * up. Cleanup calls CleanUpMiniGame, deactivates the object and dispatches MiniGamePostCleanup,
 * and ForceCleanup does the same without MiniGameFinished.
 */
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace BoardKings.MiniGames.BaseMiniGame {
	public abstract class BaseMiniGameView<T> : View, IFastPoolItem, IMiniGame<T> where T : IMiniGameConfig {
		public Signal MiniGameSetupComplete { get; private set; }
		public Signal MiniGameExecuted { get; private set; }
		public Signal MiniGameFinished { get; private set; }
		public Signal MiniGamePostCleanup { get; private set; }

		protected BaseMiniGameView() {
			MiniGameSetupComplete = new Signal();
			MiniGameExecuted = new Signal();
			MiniGameFinished = new Signal();
			MiniGamePostCleanup = new Signal();
		}

		protected virtual IEnumerator SetupMiniGame(T config) {
			yield break;
		}

		protected virtual IEnumerator ExecuteMiniGame() {
			yield break;
		}

		protected virtual void CleanUpMiniGame() { }
		
		public void Setup(T config) {
			InternalSetupMiniGame(config);
		}

		public void Execute() {
			InternalExecuteMiniGame();
		}

		public void ForceCleanup() {
			InternalCleanUpMiniGame();
		}

		private void InternalSetupMiniGame(T config) {
			// The object is activated first because Unity cannot start coroutines on an inactive
			// GameObject, and Execute's coroutine also needs the object to stay active.
			gameObject.SetActive(true);
			StartCoroutine(InternalSetupMiniGameCoro(config));
		}

		private IEnumerator InternalSetupMiniGameCoro(T config) {
			yield return StartCoroutine(SetupMiniGame(config));

			MiniGameSetupComplete.Dispatch();
		}

		private void InternalExecuteMiniGame() {
			StartCoroutine(InternalExecuteMiniGameCoro());
		}

		private IEnumerator InternalExecuteMiniGameCoro() {
			MiniGameExecuted.Dispatch();

			yield return StartCoroutine(ExecuteMiniGame());

			MiniGameFinished.Dispatch();

			InternalCleanUpMiniGame();
		}

		/// <summary>
		/// PostCleanup is dispatched after deactivation, so its listeners find the object already
		/// inactive.
		/// </summary>
		private void InternalCleanUpMiniGame() {
			CleanUpMiniGame();
			gameObject.SetActive(false);
			MiniGamePostCleanup.Dispatch();
		}

		public void OnFastInstantiate() { }

		public void OnFastDestroy() { }
	}
}
