// Stand-in for Prism 4: types of namespaces the program only imports.
namespace Microsoft.Practices.Prism.Logging { public interface ILoggerFacade { } }
namespace Microsoft.Practices.Prism.Interactivity.InteractionRequest { public interface IInteractionRequest { } }
namespace Microsoft.Practices.Prism.ObservableObjectExtensions { public static class ObservableObjectExtensions { } }
