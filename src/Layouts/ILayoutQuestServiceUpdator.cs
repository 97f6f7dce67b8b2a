/*
 * Write side of the layout quest; when omitted, silent defaults to false and shouldPlayCutscene to
 * true.
 */
using System.Collections.Generic;
using BoardKings.Building;

namespace BoardKings.Layouts
{
    public interface ILayoutQuestServiceUpdator
    {
        void SetLayoutQuest(BaseQuestData layoutQuest, bool silent = false, bool shouldPlayCutscene = true);
        void SetQuestItems(List<int> questTiles, bool silent = false);
    }
}
