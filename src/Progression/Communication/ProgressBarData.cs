/*
 * Holds the progress bar entries sent in the login response.
 */
using System.Collections.Generic;

namespace BoardKings.Progression.Communication
{
    public class ProgressBarData
    {
        public List<ProgressBarEntry> ProgressBarEntries { get; set; }
    }
}
