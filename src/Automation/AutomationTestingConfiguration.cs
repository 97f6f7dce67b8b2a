/*
 * Holds settings for the testing automation connection; the connector fills ServerUriTemplate's
 * {0} with ServerAddress and {1} with ServerPort.
 */
using MideRel.Configuration.Interfaces;

namespace BoardKings.Automation
{
    public class AutomationTestingConfiguration : IConfigurable
    {
        public AutomationTestingConfiguration()
        {
        }

        public bool RemoveAutomationComponents { get; set; }

		public bool IsEnabled { get; set; }		
		
		public string ServerAddress { get; set; }

		public string ServerPort { get; set; }

		public string ServerUriTemplate { get; set; }
    } 
}
