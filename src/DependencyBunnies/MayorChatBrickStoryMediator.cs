using BoardKings.DependencyBunnies.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Runs the brick story chat like the mayor chat: starts it, then ends the chat and removes it once read.
    /// </summary>
    public class MayorChatBrickStoryMediator : Mediator
    {
        [Inject] public MayorChatBrickStoryView MediatedView { get; private set; }
        [Inject] public MayorSpeechStartedSignal MayorSpeechStartedSignal { get; private set; }
        [Inject] public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }

        public override void OnRegister()
        {
            MediatedView.ChatFinishedSignal.AddOnce(OnChatFinished);
            if (MediatedView.IsSetUp)
            {
                BeginChat();
            }
            else
            {
                MediatedView.SetUpSignal.AddOnce(BeginChat);
            }
        }

        private void BeginChat()
        {
            MayorSpeechStartedSignal.Dispatch(MediatedView.SpeakerPosition);
            MediatedView.StartChat();
        }

        private void OnChatFinished()
        {
            MayorChatEndedSignal.Dispatch();
            Object.Destroy(MediatedView.gameObject);
        }
    }
}
