/*
 * Exception type that adds no members of its own.
 */
using System;

namespace valtaZo.Sylar.Modules.PAMS.Server{
    public class IndexedObservableCollectionTypeMismatchException : Exception
    {
    }
}
