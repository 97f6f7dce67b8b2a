/*
 * Makes a bunny start a mayor chat of the given type; when ShouldWait is set, the cutscene holds
 * until that chat ends.
 */
using BoardKings.DependencyBunnies;

namespace BoardKings.Cutscenes.Action
{
    public class BunnyTalkCutsceneAction : BunnyCutsceneActionBase
    {
        public BunnyTalkCutsceneAction(DependencyBunnyType bunny, MayorChatType chatType, bool shouldWait) : base(bunny, shouldWait)
        {
            ChatType = chatType;
        }

        public override BunnyActionType BunnyActionType { get { return BunnyActionType.Talk; } }

        public MayorChatType ChatType { get; private set; }
    }
}
