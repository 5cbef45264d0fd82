/*
 * Stand-in for the update context that the API updater host hands to each step: the assembly being
 * updated, the configured rules, the log listener, whether this round only verifies, and a Cancel
 * flag that a step sets when the update cannot go on.
 */
using APIUpdater.Framework.Configuration;
using APIUpdater.Framework.Log;
using Mono.Cecil;

namespace APIUpdater.Framework
{
    public class UpdateContext
    {
        public AssemblyDefinition Assembly { get; set; }
        public UpdaterConfiguration Configuration { get; set; }
        public IUpdaterListener Listener { get; set; }
        public bool VerifyMode { get; set; }
        public bool Cancel { get; set; }
    }
}
