/*
 * Wraps the server's video reward request in a new promise. It resolves only with a reply that has
 * an OK result and a card, and it rejects otherwise or when the request fails.
 */
using System;
using BoardKings.Game.Communication;
using BoardKings.VideoReward.Communication;
using RSG;

namespace BoardKings.VideoReward.Commands
{
    public partial class RewardVideoSequenceGetRewardCommand
    {
        /// <summary>
        /// Asks the server for the video's reward; a reply without an OK result or a card rejects.
        /// </summary>
        private IPromise<ServerResponseVideoReward> GetAndValidateRewardFromServer()
        {
            var promise = new Promise<ServerResponseVideoReward>();
            // The request is keyed by the trigger that started the sequence.
            GameServerMediatorService.GetVideoRewards(ParamSequenceTrigger)
                .Then(response =>
                {
                    if (response != null && response.Result == ServerResponseStatusType.OK && response.Card != null)
                    {
                        promise.Resolve(response);
                    }
                    else
                    {
                        promise.Reject(new Exception("The server gave no video reward"));
                    }
                })
                .Fail(exception => promise.Reject(exception ?? new Exception("The video reward request failed")));
            // Returned before the reply arrives; callers chain on it.
            return promise;
        }
    }
}
