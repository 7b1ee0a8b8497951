using Microsoft.Practices.Prism.Events;
using System;
using valtaZo.Sylar.Infrastructure;

namespace valtaZo.Sylar
{
    internal class ImportCommandLineArgController
    {
        private readonly IEventAggregator _eventAggregator;

        public ImportCommandLineArgController(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void Start()
        {
            String[] cmdArgs = Environment.GetCommandLineArgs();

            // Loop through argument array; look for "-Import" argument
            for (int i = 0; i < cmdArgs.Length; i++)
            {
                if (cmdArgs[i] == "-Import" && i + 1 < cmdArgs.Length)
                {
                    // If "-Import" is found, parse filepath out of next argument in array
                    // and launch import events during application presentation configuration
                    string filePath = cmdArgs[i + 1];
                    var importFilesEventArgs = new ImportFilesEventArgs();
                    importFilesEventArgs.ImportType = ImportTypes.Automated;
                    importFilesEventArgs.FileList = new string[] { filePath };
                    _eventAggregator.GetEvent<ImportFilesEvent>().Publish(importFilesEventArgs);
                }
            }
        }
    }
}
