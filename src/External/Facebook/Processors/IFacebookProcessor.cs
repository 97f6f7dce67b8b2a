/*
 * A processor whose current run is exposed as a Strange promise.
 */
using BoardKings.Game.Processor;
using strange.extensions.promise.api;

namespace BoardKings.External.Facebook.Processors
{
    public interface IFacebookProcessor : IProcessor
    {
        IPromise CurrentProcess { get; }
    }
}
