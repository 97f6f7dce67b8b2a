/*
 * Plays cutscenes strictly one after another. PlayCutscene copies the action list and chains its
 * playback onto the promise of the previous cutscene, so a second request waits until the first
 * resolves. Play sets the playing flag and sends the start signal, then runs PlayRoutine as a
 * coroutine on the shared helper object. PlayRoutine hands each action to the subsystem registered
 * for its type and resolves the promise after the last action. The subsystem for an action is
 * looked up only when that action is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BoardKings.Cutscenes.Signals;
using BoardKings.Cutscenes.Subsystems;
using MideRel.Utils;
using RSG;

namespace BoardKings.Cutscenes.Action
{
    /// <summary>
    /// Plays a cutscene action by action on the subsystem registered for each action type. An action that should be
    /// waited for holds the next one; the others run alongside. A cutscene asked for while one plays starts after it.
    /// </summary>
    public class CutsceneSystem : ICutsceneSystem
    {
        [Inject] public CutsceneHasStartPlayingSignal CutsceneHasStartPlayingSignal { get; private set; }
        [Inject] public CutsceneHasEndedSignal CutsceneHasEndedSignal { get; private set; }

        /// <summary>
        /// Registering a type again replaces its subsystem; actions later in a cutscene that is
        /// already playing use the new one.
        /// </summary>
        private readonly Dictionary<GeneralCutsceneActionType, ICutsceneSubsystem> _subsystems =
            new Dictionary<GeneralCutsceneActionType, ICutsceneSubsystem>();
        /// <summary>
        /// Starts resolved, so the first PlayCutscene has nothing to wait behind.
        /// </summary>
        private IPromise _lastCutscene = Promise.Resolved();

        public bool IsCutscenePlaying { get; private set; }

        public void RegisterSubsystem(GeneralCutsceneActionType cutsceneActionType, ICutsceneSubsystem subSystem)
        {
            _subsystems[cutsceneActionType] = subSystem;
        }

        public IPromise PlayCutscene(IList<CutsceneActionBase> cutsceneActionSequence)
        {
            // A copy, so changes the caller makes to its list after this call cannot alter a
            // queued cutscene; null plays as an empty cutscene that still sends both signals.
            var actions = new List<CutsceneActionBase>(cutsceneActionSequence ?? new CutsceneActionBase[0]);
            _lastCutscene = _lastCutscene.Then(() => Play(actions));
            return _lastCutscene;
        }

        private IPromise Play(List<CutsceneActionBase> actions)
        {
            var promise = new Promise();
            IsCutscenePlaying = true;
            CutsceneHasStartPlayingSignal.Dispatch();
            JellyMonoHelper.HelperGameObject.StartCoroutine(PlayRoutine(actions, promise));
            return promise;
        }

        private IEnumerator PlayRoutine(List<CutsceneActionBase> actions, Promise promise)
        {
            foreach (var action in actions)
            {
                ICutsceneSubsystem subsystem;
                // A null action, or one whose type has no registered subsystem, is skipped without
                // stopping the sequence.
                if (action == null || !_subsystems.TryGetValue(action.ActionType, out subsystem))
                {
                    continue;
                }
                if (action.ShouldWait)
                {
                    yield return JellyMonoHelper.HelperGameObject.StartCoroutine(subsystem.HandleCutsceneAction(action));
                }
                else
                {
                    // With actions [A waits, B doesn't, C waits], B and C start in the same frame
                    // once A ends, and the end signal can come while B is still running.
                    JellyMonoHelper.HelperGameObject.StartCoroutine(subsystem.HandleCutsceneAction(action));
                }
            }
            IsCutscenePlaying = false;
            CutsceneHasEndedSignal.Dispatch();
            promise.Resolve();
        }
    }
}
