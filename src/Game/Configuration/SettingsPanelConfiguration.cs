/*
 * Plain settings panel configuration holding a help page address, three social community links and
 * a support mail address, exposed as a configurable.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Game.Configuration
{
    public class SettingsPanelConfiguration : IConfigurable
    {
        public string HelpUrl { get; set; }

        public string FacebookCommunityLink { get; set; }
        
        public string InstagramCommunityLink { get; set; }

        public string TwitterCommunityLink { get; set; }
        
        public string SupportMail { get; set; }
    }
}
