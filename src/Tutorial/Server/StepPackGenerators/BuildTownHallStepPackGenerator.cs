/*
 * Supplies the pack for the town hall build command, made of a single canned upgrade response.
 */
using BoardKings.Building;
using BoardKings.Cards;
using BoardKings.Game.ServerMock.Server;
using BoardKings.Tutorial.Commands;

namespace BoardKings.Tutorial.Server.StepPackGenerators
{
    public class BuildTownHallStepPackGenerator : BaseStepPackGenerator<TutorialBuildTownHallCommand>
    {
        public BuildTownHallStepPackGenerator()
        {

        }

        protected override IBakedResponse[] GetBakedResponses()
        {
            // The upgrade response gets an empty upgrade-data array, so it carries no building
            // changes of its own.
            return new IBakedResponse[] {
                new BakedUpgradeResponse(new BuildingUpgradeData[0]),
            };
        }
    }

}
