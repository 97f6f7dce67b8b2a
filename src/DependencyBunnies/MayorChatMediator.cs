using BoardKings.DependencyBunnies.Signals;
using strange.extensions.mediation.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Starts the chat once the bubble is set up, and when it is read ends the chat and removes the bubble.
    /// </summary>
    public class MayorChatMediator : Mediator
    {
        [Inject] public MayorChatView MediatedView { get; private set; }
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
