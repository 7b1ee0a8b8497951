/*
 * Prism aggregator events that modules and the shell exchange, with their payloads.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Infrastructure
{
    /// <summary>
    /// Asks for an entity to be activated (shown, zoomed to, opened); Map is the map it came from, if any.
    /// </summary>
    public class ActivateEvent : CompositePresentationEvent<ActivateEventArgs>
    {
    }

    public class ActivateEventArgs
    {
        public object Sender { get; set; }
        public object Map { get; set; }
        public object Entity { get; set; }
    }

    /// <summary>
    /// An area measured on a map: published while the measure is open and when it closes.
    /// </summary>
    public class AreaEvent : CompositePresentationEvent<AreaEventArgs>
    {
    }

    public class AreaEventArgs
    {
        public object Sender { get; set; }
        public Map Map { get; set; }
        public BoundingBox Area { get; set; }
        public bool IsOpen { get; set; }
        public ModifierKeys ModifierKeys { get; set; }
    }

    /// <summary>
    /// Asks every handler to add the entities the identifier (typed in the Goto box) may mean.
    /// </summary>
    public class IdentifyEntityEvent : CompositePresentationEvent<IdentifyEntityEventArgs>
    {
    }

    public class IdentifyEntityEventArgs
    {
        public object Sender { get; set; }
        public string Identifier { get; set; }
        public List<IdentifiedEntity> IdentifiedEntities { get; set; }
    }

    /// <summary>
    /// A candidate for an identifier; Action, if set, is what going to it does (else the entity is activated).
    /// </summary>
    public class IdentifiedEntity
    {
        public string Description { get; set; }
        public object Entity { get; set; }
        public double Relevance { get; set; }
        public Action Action { get; set; }

        public override string ToString() => Description;
    }

    /// <summary>
    /// Reports an issue (information, warning or error) for the log and the anomaly report.
    /// </summary>
    public class ReportIssueEvent : CompositePresentationEvent<ReportIssueEventArgs>
    {
    }

    public class ReportIssueEventArgs
    {
        public ReportIssueEventArgs(object sender, string message, string source, IssueLevel level, object details = null)
        {
            Sender = sender;
            Message = message;
            Source = source;
            Level = level;
            Details = details;
        }

        public object Sender { get; }
        public string Message { get; }
        public string Source { get; }
        public IssueLevel Level { get; }

        /// <summary>
        /// A text, an exception or any object describing the issue further.
        /// </summary>
        public object Details { get; }
    }

    /// <summary>
    /// Asks the modules to mark the units active in the time span: the given unit, or all they know if Unit is null.
    /// </summary>
    public class UpdateUnitIsActiveInTimeSpanEventEvent : CompositePresentationEvent<UpdateUnitIsActiveInTimeSpanEventArgs>
    {
    }

    public class UpdateUnitIsActiveInTimeSpanEventArgs
    {
        public object Sender { get; set; }
        public Unit Unit { get; set; }
    }
}
