/*
 * An Exception subclass whose only constructor takes a message.
 */
using System;

namespace iFileManager.Client.Exceptions
{
    public class FileServiceException : Exception
    {
        public FileServiceException(string message) : base(message)
        {
        }
    }
}
