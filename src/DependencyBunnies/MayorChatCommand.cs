/*
 * Picks the layout whose mayor chat should play, loads it asynchronously, spawns its chat prefab
 * under the main canvas and gives the view its portrait and speaker position. The command stays
 * retained until MayorChatEndedSignal fires. Each path that cannot show a chat dispatches that
 * signal itself and releases, so listeners waiting for the chat's end still hear it.
 */
using System;
using BoardKings.Board;
using BoardKings.Board.Services;
using BoardKings.DependencyBunnies.Signals;
using BoardKings.GUI.UICanvas;
using strange.extensions.command.impl;
using UnityEngine;

namespace BoardKings.DependencyBunnies
{
    /// <summary>
    /// Opens the mayor chat of the current or the next layout on the main canvas, and ends when the chat ends.
    /// A layout without a chat ends the chat at once.
    /// </summary>
    public class MayorChatCommand : Command
    {
        [Inject] public StartMayorChatSignalContext ParamContext { get; private set; }
        [Inject] public ILayoutProvider LayoutProvider { get; private set; }
        [Inject] public IBoardModel BoardModel { get; private set; }
        [Inject] public IMainUICanvas MainUICanvas { get; private set; }
        [Inject] public MayorChatEndedSignal MayorChatEndedSignal { get; private set; }

        public override void Execute()
        {
            // Retain comes before any async work; without it the command would be released when
            // Execute returns, before the layout loads.
            Retain();
            string layoutId = ParamContext.MayorChatType == MayorChatType.NextLayout
                ? LayoutProvider.GetNextLayout(BoardModel.LayoutId)
                : BoardModel.LayoutId;
            // A null or empty id ends the flow at once without loading a layout.
            if (string.IsNullOrEmpty(layoutId))
            {
                EndWithoutChat();
                return;
            }
            LayoutProvider.GetLayout(layoutId)
                .Then(layout => OpenChat(layout))
                .Catch(exception => EndWithoutChat());
        }

        private void OpenChat(SO_LayoutConnections layout)
        {
            if (layout == null || layout.MayorChat == null || MainUICanvas == null)
            {
                EndWithoutChat();
                return;
            }
            // The prefab must carry a MayorChatView; otherwise the spawned object is destroyed so
            // it does not stay on the canvas.
            var chatObject = UnityEngine.Object.Instantiate(layout.MayorChat, MainUICanvas.Canvas.transform);
            var chatView = chatObject.GetComponent<MayorChatView>();
            if (chatView == null)
            {
                UnityEngine.Object.Destroy(chatObject);
                EndWithoutChat();
                return;
            }
            // Without a new-mayor transform the speaker position falls back to the world origin.
            Vector3 speakerPosition = ParamContext.NewMayorTransform != null ? ParamContext.NewMayorTransform.position : Vector3.zero;
            chatView.Setup(layout.MayorPortrait, speakerPosition);
            // Release waits for the chat's end, which the chat's mediator dispatches after the
            // last line is read.
            MayorChatEndedSignal.AddOnce(Release);
        }

        private void EndWithoutChat()
        {
            MayorChatEndedSignal.Dispatch();
            Release();
        }
    }
}
