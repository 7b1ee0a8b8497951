/*
 * At Start, scans the process arguments and publishes one ActivateEvent per -site switch, matched
 * ignoring case, carrying the site prefix joined to the argument that follows it.
 */
using System;
using Microsoft.Practices.Prism.Events;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    /// <summary>
    /// Activates the site named after the -site switch (SiteController handles the prefixed name).
    /// </summary>
    internal class SiteCommandLineArgController
    {
        private readonly IEventAggregator _eventAggregator;

        public SiteCommandLineArgController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Start()
        {
            var args = Environment.GetCommandLineArgs();
            // Stopping one before the last argument keeps args[i + 1] in range, so a trailing
            // -site with no value is ignored.
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i].Equals("-site", StringComparison.InvariantCultureIgnoreCase))
                    _eventAggregator.GetEvent<ActivateEvent>().Publish(new ActivateEventArgs { Sender = this, Entity = ActivationStringPrefixes.Site + args[i + 1] });
            }
        }
    }
}
