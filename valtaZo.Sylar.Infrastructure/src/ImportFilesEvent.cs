/*
 * Prism aggregator event whose payload lists file paths to import together with an ImportTypes
 * value for them.
 */
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace valtaZo.Sylar.Infrastructure
{
    public class ImportFilesEvent : CompositePresentationEvent<ImportFilesEventArgs>
    {
    }

    public class ImportFilesEventArgs
    {
        public IList<string> FileList;
        public ImportTypes ImportType;
    }
}
